/*
 * Dispatches social replies (rankings, friend recommendations and search, friend requests,
 * confirmations and deletions, mail, friend-point purchases and friend fights) to overridable
 * handlers. ProcessPacket reads a protocol number, decodes that message's fields in wire order and
 * calls the matching virtual method. Single-target actions return a result plus one id, while
 * their "All" counterparts return a result plus a batch list. The handlers here are empty, so a
 * subclass overrides what it uses, and any unlisted protocol number is ignored.
 */
namespace CSNetLogic {
    public class SocialModuleStub : CSNetBase.CSStub {
        public SocialModuleStub() {
        }

        /// <summary>
        /// The rank page, recommendations and wildcard search all deliver the same
        /// AccountRecordAckData type, so only the protocol number tells them apart.
        /// </summary>
        public virtual void GetRankPageAck(int nResult, CSNetBase.AccountRecordAckData rankPage) {
        }
        public virtual void GetFriendRecommendAck(int nResult, CSNetBase.AccountRecordAckData recommend) {
        }
        public virtual void FriendSearchWildcardAck(int nResult, CSNetBase.AccountRecordAckData searchRet) {
        }
        /// <summary>
        /// Single friend actions identify the other player by a 32-bit unsigned account number.
        /// </summary>
        public virtual void FriendRequestAck(int nResult, uint nFriendASN) {
        }
        /// <summary>
        /// The batch friend replies (request, confirm, delete and request-delete all) each carry a
        /// FriendBatRetList instead of a single account number.
        /// </summary>
        public virtual void FriendReqAllAck(int nResult, CSNetBase.FriendBatRetList friendReqAll) {
        }
        public virtual void FriendConfirmAck(int nResult, uint nFriendASN) {
        }
        public virtual void FriendConfirmAllAck(int nResult, CSNetBase.FriendBatRetList friendConfirmAll) {
        }
        public virtual void FriendDeleteAck(int nResult, uint nFriendASN) {
        }
        public virtual void FriendDelAllAck(int nResult, CSNetBase.FriendBatRetList friendDelAll) {
        }
        public virtual void FriendReqDelAck(int nResult, uint nReqASN) {
        }
        public virtual void FriendReqDelAllAck(int nResult, CSNetBase.FriendBatRetList friendReqDelAll) {
        }
        /// <summary>
        /// Mail actions identify a mail by a 64-bit serial; the batch versions return an
        /// SRLBatRetList.
        /// </summary>
        public virtual void MailAcceptAck(int nResult, long nMailSrl) {
        }
        public virtual void MailAcceptAllAck(int nResult, CSNetBase.SRLBatRetList acceptRet) {
        }
        public virtual void MailDeleteAck(int nResult, long nMailSrl) {
        }
        public virtual void MailDelAllAck(int nResult, CSNetBase.SRLBatRetList delRet) {
        }
        public virtual void MailSendAck(int nResult) {
        }
        public virtual void BuyFriendPtItemAck(int nResult, uint nFriendPt) {
        }
        /// <summary>
        /// The handler's arguments follow the wire order: result, friend account number, friend
        /// points, fight value, then the battle log.
        /// </summary>
        public virtual void FriendFightAck(int nResult, uint nFriendASN, uint nFriendPt, uint nFriendFight, CSNetBase.CardBattleLog friendBattleLog) {
        }

        /// <summary>
        /// InPacket is passed by ref, so the caller sees any change the decode calls make to it.
        /// Each case must read exactly the fields the sender wrote, in the same order.
        /// </summary>
        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The enum cast does not check the value; a number outside the enum matches no case.
            Protocol_SocialModuleStub protocalNum = (Protocol_SocialModuleStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_SocialModuleStub.Protocol_GetRankPageAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountRecordAckData rankPage;
                        // This decoder is shared with the two cases that follow; the layout is
                        // identical: a result, then the record data.
                        rankPage = InPacket.DecodeAccountRecordAckData();
                        GetRankPageAck(nResult, rankPage);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_GetFriendRecommendAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountRecordAckData recommend;
                        recommend = InPacket.DecodeAccountRecordAckData();
                        GetFriendRecommendAck(nResult, recommend);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendSearchWildcardAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountRecordAckData searchRet;
                        searchRet = InPacket.DecodeAccountRecordAckData();
                        FriendSearchWildcardAck(nResult, searchRet);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendRequestAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The account number is read as 32-bit unsigned, right after the result.
                        uint nFriendASN = InPacket.DecodeULONG();
                        FriendRequestAck(nResult, nFriendASN);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendReqAllAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.FriendBatRetList friendReqAll;
                        // The batch request list is decoded with the same decoder as the confirm,
                        // delete and request-delete batches.
                        friendReqAll = InPacket.DecodeFriendBatRetList();
                        FriendReqAllAck(nResult, friendReqAll);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendConfirmAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nFriendASN = InPacket.DecodeULONG();
                        FriendConfirmAck(nResult, nFriendASN);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendConfirmAllAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.FriendBatRetList friendConfirmAll;
                        friendConfirmAll = InPacket.DecodeFriendBatRetList();
                        FriendConfirmAllAck(nResult, friendConfirmAll);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendDeleteAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nFriendASN = InPacket.DecodeULONG();
                        FriendDeleteAck(nResult, nFriendASN);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendDelAllAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.FriendBatRetList friendDelAll;
                        friendDelAll = InPacket.DecodeFriendBatRetList();
                        FriendDelAllAck(nResult, friendDelAll);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendReqDelAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // This case has the same layout as the friend request, confirm and delete
                        // cases, a result then a 32-bit unsigned account number, here named
                        // nReqASN.
                        uint nReqASN = InPacket.DecodeULONG();
                        FriendReqDelAck(nResult, nReqASN);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendReqDelAllAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.FriendBatRetList friendReqDelAll;
                        friendReqDelAll = InPacket.DecodeFriendBatRetList();
                        FriendReqDelAllAck(nResult, friendReqDelAll);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_MailAcceptAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The mail serial is 64-bit; reading it with the 32-bit decoder would
                        // misalign any later read.
                        long nMailSrl = InPacket.DecodeINT64();
                        MailAcceptAck(nResult, nMailSrl);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_MailAcceptAllAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.SRLBatRetList acceptRet;
                        // Accept-all and delete-all share the SRLBatRetList decoder.
                        acceptRet = InPacket.DecodeSRLBatRetList();
                        MailAcceptAllAck(nResult, acceptRet);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_MailDeleteAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        long nMailSrl = InPacket.DecodeINT64();
                        MailDeleteAck(nResult, nMailSrl);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_MailDelAllAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.SRLBatRetList delRet;
                        delRet = InPacket.DecodeSRLBatRetList();
                        MailDelAllAck(nResult, delRet);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_MailSendAck: 
                    {
                        // Sending mail returns only the result code; nothing else is read.
                        int nResult = InPacket.DecodeLONG();
                        MailSendAck(nResult);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_BuyFriendPtItemAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The friend-point value is decoded as 32-bit unsigned after the result.
                        uint nFriendPt = InPacket.DecodeULONG();
                        BuyFriendPtItemAck(nResult, nFriendPt);
                        break;
                   }

                case Protocol_SocialModuleStub.Protocol_FriendFightAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // Three 32-bit unsigned values are read in a fixed order (account number,
                        // friend points, fight value), followed by the battle log. Because all
                        // three have the same type, a change in order on the sending side would
                        // still decode without error but give the handler the wrong values.
                        uint nFriendASN = InPacket.DecodeULONG();
                        uint nFriendPt = InPacket.DecodeULONG();
                        uint nFriendFight = InPacket.DecodeULONG();
                        CSNetBase.CardBattleLog friendBattleLog;
                        friendBattleLog = InPacket.DecodeCardBattleLog();
                        FriendFightAck(nResult, nFriendASN, nFriendPt, nFriendFight, friendBattleLog);
                        break;
                   }

                // An unknown protocol number leaves the rest of the packet unread and calls no
                // handler.
                default:
                    break;
            }
        }

    }
}
