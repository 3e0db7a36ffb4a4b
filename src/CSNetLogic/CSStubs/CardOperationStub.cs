/*
 * Decodes card-operation replies (formation updates, enhancement, upgrade and skill changes) and
 * forwards each one to an overridable handler. ProcessPacket reads a protocol number, decodes that
 * message's fields in wire order and calls the matching virtual method. The handlers here are
 * empty, so a subclass overrides the ones it needs. A protocol number with no case reaches
 * default, and nothing more of the packet is read.
 */
namespace CSNetLogic {
    public class CardOperationStub : CSNetBase.CSStub {
        public CardOperationStub() {
        }

        public virtual void QuestFormationUpdateAck(int nResult, CSNetBase.CardFormation formation) {
        }
        public virtual void PKFormationUpdateAck(int nResult, CSNetBase.CardFormation pkformation) {
        }
        /// <summary>
        /// IsQuest reaches the handler as a raw byte, unconverted.
        /// </summary>
        public virtual void AutoFormationAck(int nResult, byte IsQuest, CSNetBase.CardFormation formation) {
        }
        public virtual void CardEnhanceAck(int nResult, CSNetBase.CardInfo cardEnhanced, CSNetBase.CardEnhanceProcess enhanceProcess) {
        }
        public virtual void CardUpgradeAck(int nResult, CSNetBase.CardUpgradeResult upgradeRet) {
        }
        public virtual void CardSkillUpdateAck(int nResult, long nCardSrl, uint nForgetSkill, uint nReplaceSkill) {
        }

        /// <summary>
        /// InPacket is passed by ref, so the caller sees any change the decode calls make to it.
        /// </summary>
        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The enum cast does not check the value; numbers outside the enum reach default.
            Protocol_CardOperationStub protocalNum = (Protocol_CardOperationStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_CardOperationStub.Protocol_QuestFormationUpdateAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardFormation formation;
                        // QuestFormationUpdateAck and PKFormationUpdateAck decode the same
                        // formation type, so only the protocol number tells them apart.
                        formation = InPacket.DecodeCardFormation();
                        QuestFormationUpdateAck(nResult, formation);
                        break;
                   }

                case Protocol_CardOperationStub.Protocol_PKFormationUpdateAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardFormation pkformation;
                        pkformation = InPacket.DecodeCardFormation();
                        PKFormationUpdateAck(nResult, pkformation);
                        break;
                   }

                case Protocol_CardOperationStub.Protocol_AutoFormationAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // In this case a single byte sits between the result and the formation;
                        // skipping it would misread the formation.
                        byte IsQuest = InPacket.DecodeBYTE();
                        CSNetBase.CardFormation formation;
                        formation = InPacket.DecodeCardFormation();
                        AutoFormationAck(nResult, IsQuest, formation);
                        break;
                   }

                case Protocol_CardOperationStub.Protocol_CardEnhanceAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardInfo cardEnhanced;
                        cardEnhanced = InPacket.DecodeCardInfo();
                        CSNetBase.CardEnhanceProcess enhanceProcess;
                        // The enhanced card is decoded before the enhancement process data, and
                        // the handler receives them in that order.
                        enhanceProcess = InPacket.DecodeCardEnhanceProcess();
                        CardEnhanceAck(nResult, cardEnhanced, enhanceProcess);
                        break;
                   }

                case Protocol_CardOperationStub.Protocol_CardUpgradeAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardUpgradeResult upgradeRet;
                        upgradeRet = InPacket.DecodeCardUpgradeResult();
                        CardUpgradeAck(nResult, upgradeRet);
                        break;
                   }

                case Protocol_CardOperationStub.Protocol_CardSkillUpdateAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The card is identified by a 64-bit serial, followed by two 32-bit
                        // unsigned skill values: the one forgotten, then the replacement.
                        long nCardSrl = InPacket.DecodeINT64();
                        uint nForgetSkill = InPacket.DecodeULONG();
                        uint nReplaceSkill = InPacket.DecodeULONG();
                        CardSkillUpdateAck(nResult, nCardSrl, nForgetSkill, nReplaceSkill);
                        break;
                   }

                default:
                    break;
            }
        }

    }
}
