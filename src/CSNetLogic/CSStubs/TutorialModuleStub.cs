/*
 * Turns incoming tutorial-module packets into calls on three virtual acknowledgement handlers,
 * which do nothing here, so a subclass overrides them to react. ProcessPacket reads a protocol
 * number, decodes that message's fields in a fixed order and passes them to the matching handler.
 * It drops unknown numbers without reading any further fields.
 */
namespace CSNetLogic {
    public class TutorialModuleStub : CSNetBase.CSStub {
        public TutorialModuleStub() {
        }

        public virtual void TutorialBattleLogAck(int nResult, CSNetBase.CardInfo helpNpcInfo, CSNetBase.CardBattleLog battleLog) {
        }
        /// <summary>
        /// Receives the result code and the character name decoded from the packet; the name may be
        /// whatever the packet decoder produced for an empty string.
        /// </summary>
        public virtual void GetARandomCharacterNameAck(int nResult, string sCurCharName) {
        }
        public virtual void CreateCharacterAck(int nResult, CSNetBase.AccountInfo accountInfo, CSNetBase.CardInventory cardInven, CSNetBase.ItemInventory itemInven, CSNetBase.TimeBaseItemInventory timeBaseItemInven) {
        }

        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // Only the leading protocol number is read before the switch, so every case must
            // decode its fields in exactly the order the sender wrote them.
            Protocol_TutorialModuleStub protocalNum = (Protocol_TutorialModuleStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_TutorialModuleStub.Protocol_TutorialBattleLogAck: 
                    {
                        // Fields are decoded strictly in wire order: result, helper NPC card, then
                        // battle log. Swapping two decode calls would misread everything after
                        // them.
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardInfo helpNpcInfo;
                        helpNpcInfo = InPacket.DecodeCardInfo();
                        CSNetBase.CardBattleLog battleLog;
                        battleLog = InPacket.DecodeCardBattleLog();
                        TutorialBattleLogAck(nResult, helpNpcInfo, battleLog);
                        break;
                   }

                case Protocol_TutorialModuleStub.Protocol_GetARandomCharacterNameAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        string sCurCharName = InPacket.DecodeSTRING();
                        GetARandomCharacterNameAck(nResult, sCurCharName);
                        break;
                   }

                case Protocol_TutorialModuleStub.Protocol_CreateCharacterAck: 
                    {
                        // Result, account, card inventory, item inventory and time-based item
                        // inventory must be read in this order, since each decode consumes the
                        // next part of the packet.
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountInfo accountInfo;
                        accountInfo = InPacket.DecodeAccountInfo();
                        CSNetBase.CardInventory cardInven;
                        cardInven = InPacket.DecodeCardInventory();
                        CSNetBase.ItemInventory itemInven;
                        itemInven = InPacket.DecodeItemInventory();
                        CSNetBase.TimeBaseItemInventory timeBaseItemInven;
                        timeBaseItemInven = InPacket.DecodeTimeBaseItemInventory();
                        CreateCharacterAck(nResult, accountInfo, cardInven, itemInven, timeBaseItemInven);
                        break;
                   }

                // An unrecognised protocol number leaves the rest of the packet unread and calls
                // no handler.
                default:
                    break;
            }
        }

    }
}
