/*
 * Dispatches replies and server notices about the player's base state (health, experience, money,
 * cash, items, cards, friends, mail, shop and rewards) to overridable handlers. ProcessPacket
 * reads a protocol number, decodes that message's fields in the order they were written, and calls
 * the matching virtual method with them. Every handler here has an empty body, so a subclass
 * overrides only what it needs and the other messages are decoded and then ignored. A number with
 * no case falls to default, and nothing more of the packet is read.
 */
namespace CSNetLogic {
    public class BaseInfoStub : CSNetBase.CSStub {
        public BaseInfoStub() {
        }

        /// <summary>
        /// The health handler gets the float fNextUpdate unchanged, exactly as it was decoded after
        /// the health value.
        /// </summary>
        public virtual void UpdateHealthAck(int nResult, uint nCurHealth, float fNextUpdate) {
        }
        public virtual void UpdateOnlyHealthAck(int nResult, uint nCurHealth) {
        }
        public virtual void UpdateExpAck(int nResult, uint nCurExp) {
        }
        /// <summary>
        /// Money amounts in this class (nGMoney, nCash) are decoded as 64-bit values, while prices,
        /// coupon ids, counts and ids are 32-bit.
        /// </summary>
        public virtual void UpdateGMoneyAck(int nResult, long nGMoney) {
        }
        /// <summary>
        /// UpdateCashAck's arguments follow the wire order: result, cash, price, coupon id, then
        /// the log-type string.
        /// </summary>
        public virtual void UpdateCashAck(int nResult, long nCash, int nPrice, int nCouponId, string sLogType) {
        }
        public virtual void UpdateRankAck(int nResult, CSNetBase.AccountRecords myRecords) {
        }
        /// <summary>
        /// nDelatPt is a signed 32-bit value, so a negative change reaches the handler as is.
        /// </summary>
        public virtual void UpdateFriendPtAck(int nResult, int nDelatPt) {
        }
        /// <summary>
        /// AddItemAck, AddCardAck, AddTimeBaseItemAck, UseItemAck, RemoveCardAck and
        /// RemoveTimeItemAck take no result code, and their cases read the payload straight after
        /// the protocol number.
        /// </summary>
        public virtual void AddItemAck(CSNetBase.ItemInventory addedItems) {
        }
        public virtual void AddCardAck(CSNetBase.CardInventory addedCards) {
        }
        public virtual void AddTimeBaseItemAck(CSNetBase.TimeBaseItemInventory addedTimeItems) {
        }
        public virtual void UseItemAck(CSNetBase.ItemInfo usedItem) {
        }
        /// <summary>
        /// Card and time-item serials are 64-bit, while friend account numbers such as nFriendASN
        /// are 32-bit unsigned.
        /// </summary>
        public virtual void RemoveCardAck(long nCardSrl) {
        }
        public virtual void RemoveTimeItemAck(long nTimeItemSrl) {
        }
        public virtual void UseHealthRecoverAck(int nResult) {
        }
        public virtual void KickAck(int nResult) {
        }
        public virtual void SellCardAck(int nResult, long nGMoney, CSNetBase.SRLList lSaleCards) {
        }
        /// <summary>
        /// The mail and friend notices, like InformRandomBossRewarded, carry no result code.
        /// </summary>
        public virtual void MailNewCameAck(CSNetBase.MailNewCame mailNewPack) {
        }
        public virtual void FriendNewFriendAck(CSNetBase.AccountRecordServerData requestData) {
        }
        public virtual void FriendNewRequestAck(CSNetBase.AccountRecordServerData requestData) {
        }
        public virtual void FriendDelFriendAck(uint nFriendASN) {
        }
        public virtual void CashShopAck(int nResult, CSNetBase.CashItemList cashShop, CSNetBase.VIPContent vipContent) {
        }
        public virtual void CashCouponAck(int nResult, CSNetBase.CashCouponList couponList) {
        }
        public virtual void CashRechargeAck(int nResult, CSNetBase.CashCouponList couponList, CSNetBase.VIPContent vipContent) {
        }
        public virtual void BuyCashItemAck(int nResult, long nCash) {
        }
        public virtual void BuyVipPackAck(int nResult, long nCash) {
        }
        public virtual void InviteStatusAck(int nResult, uint nInviteeCnt, uint nLv10InviteeCnt) {
        }
        public virtual void PersonalShortResumeAck(int nResult, string sShortResume) {
        }
        /// <summary>
        /// The three strings reach the handler in the order they are decoded: user id, access
        /// token, then notification URI.
        /// </summary>
        public virtual void GetAccessInfo360Ack(int nResult, long nOrderId, string sQihooUserId, string sAccessToken, string sNotiUri) {
        }
        public virtual void InformAntiAddictStatus(int nResult) {
        }
        public virtual void InformRandomBossRewarded(long nNodeSrl, string sBossName) {
        }
        public virtual void StartRechargeAck(int nResult, uint nAmount, long nOrderId, string sNotiUrl) {
        }
        public virtual void TakeGiftPackAck(int nResult, uint nMinLv) {
        }
        public virtual void OpenCardPackAck(int nResult, CSNetBase.ItemInfo usedItem, CSNetBase.CardInventory gainCards) {
        }
        public virtual void UseShieldItemAck(int nResult) {
        }
        public virtual void TakeDailyQuestRewardAck(int nResult, uint nQuestType) {
        }
        public virtual void TakeRechargeBonusAck(int nResult, uint nID) {
        }
        public virtual void TakeAccomplishmentAck(int nResult, CSNetBase.AccomplishmentInfo updatedItem) {
        }

        /// <summary>
        /// InPacket is passed by ref, so the caller sees any change the decode calls make to it.
        /// Each case has to read exactly the fields the sender wrote, in the same order; one wrong
        /// read shifts every later value in that message.
        /// </summary>
        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The enum cast does not check the value; a number outside the enum matches no case
            // and reaches default.
            Protocol_BaseInfoStub protocalNum = (Protocol_BaseInfoStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_BaseInfoStub.Protocol_UpdateHealthAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nCurHealth = InPacket.DecodeULONG();
                        // Health is read as a 32-bit unsigned value, followed by the float delay,
                        // and both go to the handler unchanged.
                        float fNextUpdate = InPacket.DecodeFLOAT();
                        UpdateHealthAck(nResult, nCurHealth, fNextUpdate);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UpdateOnlyHealthAck: 
                    {
                        // UpdateOnlyHealthAck has the same first two fields as UpdateHealthAck but
                        // no trailing float.
                        int nResult = InPacket.DecodeLONG();
                        uint nCurHealth = InPacket.DecodeULONG();
                        UpdateOnlyHealthAck(nResult, nCurHealth);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UpdateExpAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nCurExp = InPacket.DecodeULONG();
                        UpdateExpAck(nResult, nCurExp);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UpdateGMoneyAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The money value is 64-bit; reading it with the 32-bit decoder would
                        // leave the remaining bytes unread and misalign any later read.
                        long nGMoney = InPacket.DecodeINT64();
                        UpdateGMoneyAck(nResult, nGMoney);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UpdateCashAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // Example order for a cash update: 32-bit result, 64-bit cash, 32-bit
                        // price, 32-bit coupon id, string log type. Price and coupon id are both
                        // 32-bit signed, so if the sender swapped them, decoding would still
                        // succeed but the handler would receive the two values swapped.
                        long nCash = InPacket.DecodeINT64();
                        int nPrice = InPacket.DecodeLONG();
                        int nCouponId = InPacket.DecodeLONG();
                        string sLogType = InPacket.DecodeSTRING();
                        UpdateCashAck(nResult, nCash, nPrice, nCouponId, sLogType);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UpdateRankAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The records object is decoded right here, in the declaration, rather
                        // than in a separate assignment as in other cases; the effect is the same.
                        CSNetBase.AccountRecords myRecords = InPacket.DecodeAccountRecords();
                        UpdateRankAck(nResult, myRecords);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UpdateFriendPtAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        int nDelatPt = InPacket.DecodeLONG();
                        UpdateFriendPtAck(nResult, nDelatPt);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_AddItemAck: 
                    {
                        CSNetBase.ItemInventory addedItems;
                        addedItems = InPacket.DecodeItemInventory();
                        AddItemAck(addedItems);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_AddCardAck: 
                    {
                        CSNetBase.CardInventory addedCards;
                        addedCards = InPacket.DecodeCardInventory();
                        AddCardAck(addedCards);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_AddTimeBaseItemAck: 
                    {
                        CSNetBase.TimeBaseItemInventory addedTimeItems;
                        addedTimeItems = InPacket.DecodeTimeBaseItemInventory();
                        AddTimeBaseItemAck(addedTimeItems);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UseItemAck: 
                    {
                        CSNetBase.ItemInfo usedItem;
                        usedItem = InPacket.DecodeItemInfo();
                        UseItemAck(usedItem);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_RemoveCardAck: 
                    {
                        // The removed card is identified only by its 64-bit serial.
                        long nCardSrl = InPacket.DecodeINT64();
                        RemoveCardAck(nCardSrl);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_RemoveTimeItemAck: 
                    {
                        // The time-based item is removed by its 64-bit serial, read the same way
                        // as the card serial above.
                        long nTimeItemSrl = InPacket.DecodeINT64();
                        RemoveTimeItemAck(nTimeItemSrl);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UseHealthRecoverAck: 
                    {
                        // This message, like KickAck, UseShieldItemAck and InformAntiAddictStatus,
                        // carries only the result code.
                        int nResult = InPacket.DecodeLONG();
                        UseHealthRecoverAck(nResult);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_KickAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        KickAck(nResult);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_SellCardAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The 64-bit money value is read before the list of sold card serials, and
                        // the handler gets both in that order.
                        long nGMoney = InPacket.DecodeINT64();
                        CSNetBase.SRLList lSaleCards;
                        lSaleCards = InPacket.DecodeSRLList();
                        SellCardAck(nResult, nGMoney, lSaleCards);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_MailNewCameAck: 
                    {
                        CSNetBase.MailNewCame mailNewPack;
                        mailNewPack = InPacket.DecodeMailNewCame();
                        MailNewCameAck(mailNewPack);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_FriendNewFriendAck: 
                    {
                        // FriendNewFriendAck and FriendNewRequestAck use the same decoder, so only
                        // the protocol number tells the two notices apart.
                        CSNetBase.AccountRecordServerData requestData;
                        requestData = InPacket.DecodeAccountRecordServerData();
                        FriendNewFriendAck(requestData);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_FriendNewRequestAck: 
                    {
                        CSNetBase.AccountRecordServerData requestData;
                        requestData = InPacket.DecodeAccountRecordServerData();
                        FriendNewRequestAck(requestData);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_FriendDelFriendAck: 
                    {
                        // The friend is identified by a 32-bit unsigned account number, not by a
                        // 64-bit serial.
                        uint nFriendASN = InPacket.DecodeULONG();
                        FriendDelFriendAck(nFriendASN);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_CashShopAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CashItemList cashShop;
                        cashShop = InPacket.DecodeCashItemList();
                        CSNetBase.VIPContent vipContent;
                        // CashShopAck and CashRechargeAck both end with VIP content decoded after
                        // their list.
                        vipContent = InPacket.DecodeVIPContent();
                        CashShopAck(nResult, cashShop, vipContent);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_CashCouponAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CashCouponList couponList;
                        // CashCouponAck reads the same coupon list as CashRechargeAck but has no
                        // VIP content after it.
                        couponList = InPacket.DecodeCashCouponList();
                        CashCouponAck(nResult, couponList);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_CashRechargeAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CashCouponList couponList;
                        couponList = InPacket.DecodeCashCouponList();
                        CSNetBase.VIPContent vipContent;
                        vipContent = InPacket.DecodeVIPContent();
                        CashRechargeAck(nResult, couponList, vipContent);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_BuyCashItemAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // BuyCashItemAck and BuyVipPackAck have the same layout, a result and a
                        // 64-bit cash value, and differ only in their protocol number.
                        long nCash = InPacket.DecodeINT64();
                        BuyCashItemAck(nResult, nCash);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_BuyVipPackAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        long nCash = InPacket.DecodeINT64();
                        BuyVipPackAck(nResult, nCash);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_InviteStatusAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The two invitee counts are both 32-bit unsigned, and the handler
                        // receives them in the order they are read.
                        uint nInviteeCnt = InPacket.DecodeULONG();
                        uint nLv10InviteeCnt = InPacket.DecodeULONG();
                        InviteStatusAck(nResult, nInviteeCnt, nLv10InviteeCnt);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_PersonalShortResumeAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The resume text is a single string following the result code.
                        string sShortResume = InPacket.DecodeSTRING();
                        PersonalShortResumeAck(nResult, sShortResume);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_GetAccessInfo360Ack: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // Here the 64-bit order id comes directly after the result, before the
                        // three strings.
                        long nOrderId = InPacket.DecodeINT64();
                        string sQihooUserId = InPacket.DecodeSTRING();
                        string sAccessToken = InPacket.DecodeSTRING();
                        string sNotiUri = InPacket.DecodeSTRING();
                        GetAccessInfo360Ack(nResult, nOrderId, sQihooUserId, sAccessToken, sNotiUri);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_InformAntiAddictStatus: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        InformAntiAddictStatus(nResult);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_InformRandomBossRewarded: 
                    {
                        // No result code here: the 64-bit node serial is read first, then the name
                        // string.
                        long nNodeSrl = InPacket.DecodeINT64();
                        string sBossName = InPacket.DecodeSTRING();
                        InformRandomBossRewarded(nNodeSrl, sBossName);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_StartRechargeAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // StartRechargeAck puts a 32-bit unsigned amount before the 64-bit order
                        // id, so its layout differs from GetAccessInfo360Ack even though both
                        // carry an order id.
                        uint nAmount = InPacket.DecodeULONG();
                        long nOrderId = InPacket.DecodeINT64();
                        string sNotiUrl = InPacket.DecodeSTRING();
                        StartRechargeAck(nResult, nAmount, nOrderId, sNotiUrl);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_TakeGiftPackAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The result is followed by a single 32-bit unsigned value.
                        uint nMinLv = InPacket.DecodeULONG();
                        TakeGiftPackAck(nResult, nMinLv);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_OpenCardPackAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.ItemInfo usedItem;
                        // The used item is decoded before the gained cards; the handler gets them
                        // in that order.
                        usedItem = InPacket.DecodeItemInfo();
                        CSNetBase.CardInventory gainCards;
                        gainCards = InPacket.DecodeCardInventory();
                        OpenCardPackAck(nResult, usedItem, gainCards);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_UseShieldItemAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        UseShieldItemAck(nResult);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_TakeDailyQuestRewardAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // TakeDailyQuestRewardAck and TakeRechargeBonusAck share the same layout,
                        // a result followed by one 32-bit unsigned value.
                        uint nQuestType = InPacket.DecodeULONG();
                        TakeDailyQuestRewardAck(nResult, nQuestType);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_TakeRechargeBonusAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nID = InPacket.DecodeULONG();
                        TakeRechargeBonusAck(nResult, nID);
                        break;
                   }

                case Protocol_BaseInfoStub.Protocol_TakeAccomplishmentAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccomplishmentInfo updatedItem;
                        // The updated accomplishment record follows the result code.
                        updatedItem = InPacket.DecodeAccomplishmentInfo();
                        TakeAccomplishmentAck(nResult, updatedItem);
                        break;
                   }

                // An unknown protocol number is ignored: no handler runs and the rest of the
                // packet is left unread.
                default:
                    break;
            }
        }

    }
}
