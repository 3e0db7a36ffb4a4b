/*
 * Turns action-battle reply packets into calls on overridable handlers. ProcessPacket reads a
 * protocol number, decodes that message's fields in the order they were written, and passes them
 * to the matching virtual method. The handlers here have empty bodies, so a subclass overrides
 * only the replies it uses. A number with no case falls to default, and nothing more of the packet
 * is read.
 */
namespace CSNetLogic {
    public class ActionBattleStub : CSNetBase.CSStub {
        public ActionBattleStub() {
        }

        /// <summary>
        /// Each handler in this class gets the result code first, because every case decodes that
        /// 32-bit signed value before any payload.
        /// </summary>
        public virtual void ActionMapEnterAck(int nResult, CSNetBase.WinCardContext wincardContext) {
        }
        public virtual void ActionMapConfirmCardAck(int nResult, uint nCardId, uint nTimePast) {
        }
        public virtual void ActionMapWinCardsAck(int nResult, CSNetBase.CardInventory gainCards, CSNetBase.ActionMapList mapInfo) {
        }
        public virtual void ActionCardCollectAck(int nResult, CSNetBase.CardCollection collection) {
        }

        /// <summary>
        /// InPacket is passed by ref, so the caller sees any change the decode calls make to it.
        /// The protocol number has to be read first because it chooses which fields follow.
        /// </summary>
        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The enum cast does not check the value; a number outside the enum matches no case
            // and reaches default.
            Protocol_ActionBattleStub protocalNum = (Protocol_ActionBattleStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_ActionBattleStub.Protocol_ActionMapEnterAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.WinCardContext wincardContext;
                        wincardContext = InPacket.DecodeWinCardContext();
                        ActionMapEnterAck(nResult, wincardContext);
                        break;
                   }

                case Protocol_ActionBattleStub.Protocol_ActionMapConfirmCardAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The card id and the elapsed time are both read as 32-bit unsigned
                        // values, card id first.
                        uint nCardId = InPacket.DecodeULONG();
                        uint nTimePast = InPacket.DecodeULONG();
                        ActionMapConfirmCardAck(nResult, nCardId, nTimePast);
                        break;
                   }

                case Protocol_ActionBattleStub.Protocol_ActionMapWinCardsAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardInventory gainCards;
                        gainCards = InPacket.DecodeCardInventory();
                        CSNetBase.ActionMapList mapInfo;
                        // The card inventory is read before the map list; swapping the two decode
                        // calls would misread both payloads.
                        mapInfo = InPacket.DecodeActionMapList();
                        ActionMapWinCardsAck(nResult, gainCards, mapInfo);
                        break;
                   }

                case Protocol_ActionBattleStub.Protocol_ActionCardCollectAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardCollection collection;
                        collection = InPacket.DecodeCardCollection();
                        ActionCardCollectAck(nResult, collection);
                        break;
                   }

                default:
                    break;
            }
        }

    }
}
