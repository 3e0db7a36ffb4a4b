/*
 * Decodes the single card-strengthen reply, a result code, a 32-bit unsigned item id and the
 * strengthened card in that order, and passes them to an overridable handler. Any other protocol
 * number is ignored.
 */
namespace CSNetLogic {
    public class CardStrengthenStub : CSNetBase.CSStub {
        public CardStrengthenStub() {
        }

        public virtual void CardStrengthenAck(int nResult, uint nItemId, CSNetBase.CardInfo cardStrengthened) {
        }

        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The enum cast does not check the value; a number outside the enum skips straight to
            // default.
            Protocol_CardStrengthenStub protocalNum = (Protocol_CardStrengthenStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_CardStrengthenStub.Protocol_CardStrengthenAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nItemId = InPacket.DecodeULONG();
                        CSNetBase.CardInfo cardStrengthened;
                        cardStrengthened = InPacket.DecodeCardInfo();
                        CardStrengthenAck(nResult, nItemId, cardStrengthened);
                        break;
                   }

                default:
                    break;
            }
        }

    }
}
