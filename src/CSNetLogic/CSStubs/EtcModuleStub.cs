/*
 * Decodes this module's incoming packets. ProcessPacket reads a protocol number, and for the
 * bind-account acknowledgement it reads one integer result and passes it to the virtual
 * BindAccountAck, which does nothing here. It ignores any other protocol number.
 */
namespace CSNetLogic {
    public class EtcModuleStub : CSNetBase.CSStub {
        public EtcModuleStub() {
        }

        public virtual void BindAccountAck(int nResult) {
        }

        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The protocol number is always the first field, and it alone decides which fields are
            // read after it.
            Protocol_EtcModuleStub protocalNum = (Protocol_EtcModuleStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_EtcModuleStub.Protocol_BindAccountAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        BindAccountAck(nResult);
                        break;
                   }

                default:
                    break;
            }
        }

    }
}
