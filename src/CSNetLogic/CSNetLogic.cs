/*
 * Turns method calls into outgoing packets and routes incoming packets to handler methods. The
 * four proxy classes work the same way: each method builds a CSOutPacket from a fixed number,
 * encodes its arguments in parameter order, passes the packet to the caller's CSClientSocket and
 * returns true. The three stub classes, each derived from CSStub, work in the other direction:
 * ProcessPacket reads a leading uint, casts it to that stub's protocol enum, decodes the matching
 * case's fields in a fixed sequence into locals, and calls a virtual handler whose body is empty.
 * No class here holds fields or shares state, so one proxy instance can serve any number of
 * sockets. To receive data, a caller subclasses a stub and overrides its handlers; the stubs as
 * written drop every decoded value.
 */
namespace CSNetLogic
{
    using CSNetBase;

    /// SocialModule의 RPC 함수 Proxy 정의.
    public class SocialModuleProxy
    {
        /// <summary>
        /// Parameterless and empty; the class keeps no state, so each request depends only on its
        /// arguments and the socket passed in.
        /// </summary>
        public SocialModuleProxy() { }

        /// <summary>
        /// bNext goes to EncodeBYTE with no range check here, so any byte value 0–255 is passed
        /// through. Like every method in this class, sender is a ref parameter that is never
        /// reassigned, but C# still requires callers to pass an assignable variable.
        /// </summary>
        public bool GetRankPageReq(ref CSClientSocket sender, byte bNext)
        {
            // The numbers given to CSOutPacket in this class run from 7000 through 7018, one per
            // method in declaration order; it is the only thing that tells apart requests whose
            // payloads have the same shape.
            CSOutPacket OutPacket = new CSOutPacket(7000);
            {
                // The bare brace block only groups the encode calls for readability; it has no
                // effect at run time.
                OutPacket.EncodeBYTE(bNext);
            }

            // The packet is created, filled and sent within one call and is not stored anywhere
            // afterward; nothing inspects what SendPacket does with it.
            sender.SendPacket(OutPacket);
            // true is returned whenever SendPacket returns normally, so the result carries no
            // delivery status; an exception from SendPacket propagates instead of producing false.
            return true;
        }

        /// <summary>
        /// The brace block is empty, so the packet carries nothing beyond what the CSOutPacket
        /// constructor builds from 7001.
        /// </summary>
        public bool GetFriendRecommendReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(7001);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The wildcard goes to EncodeSTRING as given; nothing here trims it or checks it for null
        /// or empty, so those cases are left to EncodeSTRING.
        /// </summary>
        public bool FriendSearchWildcardReq(ref CSClientSocket sender, string sWildcard)
        {
            CSOutPacket OutPacket = new CSOutPacket(7002);
            {
                OutPacket.EncodeSTRING(sWildcard);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Methods 7003, 7005, 7007, 7009 and 7017 all send exactly one uint, so their packets
        /// differ only in the constructor number; using the wrong number turns one request into
        /// another with no error.
        /// </summary>
        public bool FriendRequestReq(ref CSClientSocket sender, uint nFriendASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(7003);
            {
                OutPacket.EncodeULONG(nFriendASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The whole list goes through a single EncodeIDList call, so one packet is sent whatever
        /// the list size; an empty list still causes a send.
        /// </summary>
        public bool FriendReqAllReq(ref CSClientSocket sender, CSNetBase.IDList reqASNs)
        {
            CSOutPacket OutPacket = new CSOutPacket(7004);
            {
                OutPacket.EncodeIDList(reqASNs);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Same one-uint layout as FriendRequestReq, under 7005.
        /// </summary>
        public bool FriendConfirmReq(ref CSClientSocket sender, uint nFriendASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(7005);
            {
                OutPacket.EncodeULONG(nFriendASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Batch form of FriendConfirmReq; as in FriendReqAllReq, an empty IDList is still encoded
        /// and sent.
        /// </summary>
        public bool FriendConfirmAllReq(ref CSClientSocket sender, CSNetBase.IDList confirmASNs)
        {
            CSOutPacket OutPacket = new CSOutPacket(7006);
            {
                OutPacket.EncodeIDList(confirmASNs);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// One uint under 7007, the same layout as the request and confirm calls.
        /// </summary>
        public bool FriendDeleteReq(ref CSClientSocket sender, uint nFriendASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(7007);
            {
                OutPacket.EncodeULONG(nFriendASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// IDList batch under 7008; nothing here checks that the list is non-empty or free of
        /// duplicates.
        /// </summary>
        public bool FriendDelAllReq(ref CSClientSocket sender, CSNetBase.IDList delASNs)
        {
            CSOutPacket OutPacket = new CSOutPacket(7008);
            {
                OutPacket.EncodeIDList(delASNs);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Takes nReqASN rather than nFriendASN, but the encoding is identical: one uint under
        /// 7009.
        /// </summary>
        public bool FriendReqDelReq(ref CSClientSocket sender, uint nReqASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(7009);
            {
                OutPacket.EncodeULONG(nReqASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Unlike FriendDelAllReq and FriendConfirmAllReq, this "all" variant sends no list, only
        /// the number 7010.
        /// </summary>
        public bool FriendReqDelAllReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(7010);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The serial is a long written with EncodeINT64, not EncodeULONG, so mail serials keep the
        /// full signed 64-bit range that the uint ASN fields lack.
        /// </summary>
        public bool MailAcceptReq(ref CSClientSocket sender, long nMailSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(7011);
            {
                OutPacket.EncodeINT64(nMailSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Uses SRLList and EncodeSRLList rather than IDList, matching the long-typed serials of
        /// the single-mail calls.
        /// </summary>
        public bool MailAcceptAllReq(ref CSClientSocket sender, CSNetBase.SRLList lMailSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(7012);
            {
                OutPacket.EncodeSRLList(lMailSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Same single-INT64 layout as MailAcceptReq; 7013 alone tells a delete from an accept.
        /// </summary>
        public bool MailDeleteReq(ref CSClientSocket sender, long nMailSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(7013);
            {
                OutPacket.EncodeINT64(nMailSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Batch delete under 7014; an empty SRLList is still sent.
        /// </summary>
        public bool MailDelAllReq(ref CSClientSocket sender, CSNetBase.SRLList lMailSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(7014);
            {
                OutPacket.EncodeSRLList(lMailSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Sends two fields: first the recipient list, then the mail body.
        /// </summary>
        public bool MailSendReq(ref CSClientSocket sender, CSNetBase.IDList RecvASNs, CSNetBase.SendMailData maildata)
        {
            CSOutPacket OutPacket = new CSOutPacket(7015);
            {
                // The recipient list comes first; putting the encode calls in the other order
                // would change the field order in the packet.
                OutPacket.EncodeIDList(RecvASNs);
                OutPacket.EncodeSendMailData(maildata);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The item id is a uint sent with EncodeULONG, the same way as the ASN fields.
        /// </summary>
        public bool BuyFriendPtItemReq(ref CSClientSocket sender, uint nItemID)
        {
            CSOutPacket OutPacket = new CSOutPacket(7016);
            {
                OutPacket.EncodeULONG(nItemID);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// One uint under 7017.
        /// </summary>
        public bool FriendFightReq(ref CSClientSocket sender, uint nFriendASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(7017);
            {
                OutPacket.EncodeULONG(nFriendASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Last request in this class, with no payload, under 7018.
        /// </summary>
        public bool ClearFriendNewStatusReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(7018);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

    }




    /// BattleSeasonModule의 RPC 함수 Proxy 정의.
    public class BattleSeasonProxy
    {
        /// <summary>
        /// Empty constructor; like the other proxies, this class keeps no state between calls.
        /// </summary>
        public BattleSeasonProxy() { }

        /// <summary>
        /// No payload. The numbers in this class run from 8000 through 8016, one per method in
        /// declaration order.
        /// </summary>
        public bool BattleSeasonInitReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8000);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The group id is sent as one uint; nothing here checks its range.
        /// </summary>
        public bool EnterSeasonGroupReq(ref CSClientSocket sender, uint nGroupId)
        {
            CSOutPacket OutPacket = new CSOutPacket(8001);
            {
                OutPacket.EncodeULONG(nGroupId);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The rival is identified by a uint ASN, the same width as the friend ASNs in
        /// SocialModuleProxy.
        /// </summary>
        public bool SeasonBattleStartReq(ref CSClientSocket sender, uint nRivalASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(8002);
            {
                OutPacket.EncodeULONG(nRivalASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Enter (8003) and Leave (8004) are separate payload-free requests; nothing here pairs
        /// them or tracks whether a leave is still due, so the caller must do that.
        /// </summary>
        public bool EnterBattleArrayMainReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8003);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        public bool LeaveBattleArrayMainReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8004);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Two fields: the base serial as INT64, then the formation through EncodeCardFormation.
        /// </summary>
        public bool BABaseFormationUpdateReq(ref CSClientSocket sender, long nBaseSrl, CSNetBase.CardFormation lDefFormation)
        {
            CSOutPacket OutPacket = new CSOutPacket(8005);
            {
                // The serial is encoded before the formation; the order of the encode calls sets
                // the field order.
                OutPacket.EncodeINT64(nBaseSrl);
                OutPacket.EncodeCardFormation(lDefFormation);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// One INT64 serial under 8006.
        /// </summary>
        public bool BAGetBasePropertyReq(ref CSClientSocket sender, long nBaseSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(8006);
            {
                OutPacket.EncodeINT64(nBaseSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// No payload under 8007.
        /// </summary>
        public bool BAFindRivalReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8007);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// BAAttackReq and BAAttackEndReq each send the same single long; only 8008 versus 8009
        /// separates them.
        /// </summary>
        public bool BAAttackReq(ref CSClientSocket sender, long nBaseSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(8008);
            {
                OutPacket.EncodeINT64(nBaseSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Same layout as BAAttackReq, under 8009.
        /// </summary>
        public bool BAAttackEndReq(ref CSClientSocket sender, long nBaseSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(8009);
            {
                OutPacket.EncodeINT64(nBaseSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// One INT64 base serial under 8010.
        /// </summary>
        public bool BAGetDefLogReq(ref CSClientSocket sender, long nBaseSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(8010);
            {
                OutPacket.EncodeINT64(nBaseSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// A log serial followed by one byte, bDef; the byte is written after the 64-bit value.
        /// </summary>
        public bool BAReplayBattleReq(ref CSClientSocket sender, long nLogSrl, byte bDef)
        {
            CSOutPacket OutPacket = new CSOutPacket(8011);
            {
                OutPacket.EncodeINT64(nLogSrl);
                OutPacket.EncodeBYTE(bDef);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// Takes a log serial like BAReplayBattleReq but sends no bDef byte.
        /// </summary>
        public bool BARevengeReq(ref CSClientSocket sender, long nLogSrl)
        {
            CSOutPacket OutPacket = new CSOutPacket(8012);
            {
                OutPacket.EncodeINT64(nLogSrl);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// No payload under 8013.
        /// </summary>
        public bool BAUnrivalReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8013);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// No payload; the attack-log request sends no serial, unlike BAGetDefLogReq, which sends a
        /// base serial.
        /// </summary>
        public bool BAGetAtkLogReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8014);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// No payload under 8015.
        /// </summary>
        public bool BAGetRankReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(8015);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// The visited account is a uint, sent with EncodeULONG under 8016.
        /// </summary>
        public bool BAVisitReq(ref CSClientSocket sender, uint nVisitASN)
        {
            CSOutPacket OutPacket = new CSOutPacket(8016);
            {
                OutPacket.EncodeULONG(nVisitASN);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

    }



    /// EtcModule의 RPC 함수 Proxy 정의.
    public class EtcModuleProxy
    {
        /// <summary>
        /// Empty constructor; this is the only method besides BindAccountReq in this class.
        /// </summary>
        public EtcModuleProxy() { }

        /// <summary>
        /// Three strings in fixed order under 9000. Each value goes to EncodeSTRING as given, with
        /// no check for null or empty values.
        /// </summary>
        public bool BindAccountReq(ref CSClientSocket sender, string sDeviceId, string sAccount, string sPWord)
        {
            CSOutPacket OutPacket = new CSOutPacket(9000);
            {
                // The order device id, account, password must be kept, because all three fields
                // have the same type and nothing else tells them apart.
                OutPacket.EncodeSTRING(sDeviceId);
                OutPacket.EncodeSTRING(sAccount);
                OutPacket.EncodeSTRING(sPWord);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

    }


    /// TutorialModule의 RPC 함수 Proxy 정의.
    public class TutorialModuleProxy
    {
        /// <summary>
        /// Empty constructor. This class uses the numbers 10000–10002.
        /// </summary>
        public TutorialModuleProxy() { }

        /// <summary>
        /// The node id is sent as one uint under 10000.
        /// </summary>
        public bool TutorialBattleLogReq(ref CSClientSocket sender, uint nNodeId)
        {
            CSOutPacket OutPacket = new CSOutPacket(10000);
            {
                OutPacket.EncodeULONG(nNodeId);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// No payload under 10001.
        /// </summary>
        public bool GetARandomCharacterNameReq(ref CSClientSocket sender)
        {
            CSOutPacket OutPacket = new CSOutPacket(10001);
            {
            }

            sender.SendPacket(OutPacket);
            return true;
        }

        /// <summary>
        /// EncodeSTRING is called for sInviteCode even when it is empty, so the request always
        /// contains two string fields, name first.
        /// </summary>
        public bool CreateCharacterReq(ref CSClientSocket sender, string sCharName, string sInviteCode)
        {
            CSOutPacket OutPacket = new CSOutPacket(10002);
            {
                OutPacket.EncodeSTRING(sCharName);
                OutPacket.EncodeSTRING(sInviteCode);
            }

            sender.SendPacket(OutPacket);
            return true;
        }

    }


    /// AuthStub의 RPC 함수 Stub 정의.
    public class AuthStub : CSStub
    {
        /// <summary>
        /// Empty constructor; dispatch works only through the ProcessPacket override below.
        /// </summary>
        public AuthStub() { }

        /// <summary>
        /// Empty by default. A subclass must override it to use the result; otherwise the decoded
        /// values are discarded.
        /// </summary>
        public virtual void LoginAck(int nResult, uint nGameIP, uint nPort, CSNetBase.AuthInfo authInfo)
        {
        }

        public virtual void LoginBy360sdkAck(CSNetBase.UserInfo360 userInfo)
        {
        }

        public virtual void LoginByUCSDKAck(CSNetBase.UserInfoUC userInfoUc)
        {
        }

        /// <summary>
        /// Dispatch runs in three steps: read the protocol uint, choose a case, then decode that
        /// case's fields. Because the switch has no default, an unknown value calls no handler and
        /// leaves the rest of the packet undecoded.
        /// </summary>
        public override void ProcessPacket(ref CSInPacket InPacket)
        {
            // The protocol value is read before anything else; the cast to Protocol_AuthStub does
            // not check that the value is a defined enum member.
            Protocol_AuthStub nProtocol = (Protocol_AuthStub)InPacket.DecodeUINT();

            switch (nProtocol)
            {
                case Protocol_AuthStub.Protocol_LoginAck:
                    {
                        // The four decode calls run in the same order as LoginAck's parameters;
                        // reordering them would assign fields to the wrong arguments.
                        int nResult = InPacket.DecodeLONG();
                        uint nGameIP = InPacket.DecodeULONG();
                        uint nPort = InPacket.DecodeULONG();
                        CSNetBase.AuthInfo authInfo = InPacket.DecodeAuthInfo();

                        LoginAck(nResult, nGameIP, nPort, authInfo);
                    }
                    break;
                // The case reads a single structured field and passes it straight through.
                case Protocol_AuthStub.Protocol_LoginBy360sdkAck:
                    {
                        CSNetBase.UserInfo360 userInfo = InPacket.DecodeUserInfo360();

                        LoginBy360sdkAck(userInfo);
                    }
                    break;
                // The case reads a single structured field, like the 360sdk case.
                case Protocol_AuthStub.Protocol_LoginByUCSDKAck:
                    {
                        CSNetBase.UserInfoUC userInfoUc = InPacket.DecodeUserInfoUC();

                        LoginByUCSDKAck(userInfoUc);
                    }
                    break;


            }
        }
    }

    /// MigrationStub의 RPC 함수 Stub 정의.
    public class MigrationStub : CSStub
    {
        /// <summary>
        /// Empty constructor; every handler below does nothing until it is overridden.
        /// </summary>
        public MigrationStub() { }

        /// <summary>
        /// Receives nine values decoded in parameter order; the parameter types include a result
        /// code, inventories, reward and record data, and notices.
        /// </summary>
        public virtual void GameInitAck(int nResult, CSNetBase.AccountInfo accountInfo, CSNetBase.CardInventory cardInven, CSNetBase.ItemInventory itemInven, CSNetBase.TimeBaseItemInventory timeBaseItemInven, CSNetBase.DaliyRewardList daliyReward, CSNetBase.AccountBrief accountBrief, CSNetBase.AccountRecords myRecords, CSNetBase.GameStartNoti notis)
        {
        }

        public virtual void UsermapDataAck(int nResult, CSNetBase.UserMapInfo mapData)
        {
        }

        public virtual void ActionmapDataAck(int nResult, CSNetBase.ActionMapList mapInfo)
        {
        }

        public virtual void SocialRankAck(int nResult, CSNetBase.AccountRecords myRecords, CSNetBase.AccountRecordAckData rankPage)
        {
        }

        public virtual void SocialFriendAck(int nResult, CSNetBase.AccountRecords myRecords, CSNetBase.FriendDataPack friendList, CSNetBase.AccountRecordAckData friendReqList)
        {
        }

        public virtual void SocialMailAck(int nResult, CSNetBase.MailPack mailPack)
        {
        }

        public virtual void BackMainAck(int nResult, CSNetBase.AccountBrief accountBrief)
        {
        }

        public virtual void FriendShopAck(int nResult, CSNetBase.FriendPtItemList friendShop)
        {
        }

        public virtual void DailyEventAck(int nResult, CSNetBase.DaliyEventInfo eventInfo)
        {
        }

        public virtual void AccomplishmentAck(int nResult, CSNetBase.AccomplishmentPack dataPack)
        {
        }

        public virtual void TakeRandomBossNodeAck(int nResult, CSNetBase.CardChapterInfo chapterInfo, CSNetBase.GameNodeInfo nodeInfo)
        {
        }

        public virtual void TakeRandomBossBattleAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail)
        {
        }

        /// <summary>
        /// Same scheme as AuthStub: a leading uint picks a case, and values without a matching case
        /// are ignored silently.
        /// </summary>
        public override void ProcessPacket(ref CSInPacket InPacket)
        {
            Protocol_MigrationStub nProtocol = (Protocol_MigrationStub)InPacket.DecodeUINT();

            switch (nProtocol)
            {
                case Protocol_MigrationStub.Protocol_GameInitAck:
                    {
                        // A result int comes first in every case of this stub, followed by that
                        // case's structures.
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountInfo accountInfo = InPacket.DecodeAccountInfo();
                        CSNetBase.CardInventory cardInven = InPacket.DecodeCardInventory();
                        CSNetBase.ItemInventory itemInven = InPacket.DecodeItemInventory();
                        CSNetBase.TimeBaseItemInventory timeBaseItemInven = InPacket.DecodeTimeBaseItemInventory();
                        CSNetBase.DaliyRewardList daliyReward = InPacket.DecodeDaliyRewardList();
                        CSNetBase.AccountBrief accountBrief = InPacket.DecodeAccountBrief();
                        CSNetBase.AccountRecords myRecords = InPacket.DecodeAccountRecords();
                        CSNetBase.GameStartNoti notis = InPacket.DecodeGameStartNoti();

                        // Every structure is decoded before the handler is called, so a failure
                        // partway through decoding means no handler call at all.
                        GameInitAck(nResult, accountInfo, cardInven, itemInven, timeBaseItemInven, daliyReward, accountBrief, myRecords, notis);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_UsermapDataAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.UserMapInfo mapData = InPacket.DecodeUserMapInfo();

                        UsermapDataAck(nResult, mapData);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_ActionmapDataAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.ActionMapList mapInfo = InPacket.DecodeActionMapList();

                        ActionmapDataAck(nResult, mapInfo);
                    }
                    break;
                // myRecords is decoded before the rank page; in SocialFriendAck, an
                // AccountRecordAckData is decoded last.
                case Protocol_MigrationStub.Protocol_SocialRankAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountRecords myRecords = InPacket.DecodeAccountRecords();
                        CSNetBase.AccountRecordAckData rankPage = InPacket.DecodeAccountRecordAckData();

                        SocialRankAck(nResult, myRecords, rankPage);
                    }
                    break;
                // Three structures follow the result, and AccountRecordAckData comes after
                // FriendDataPack.
                case Protocol_MigrationStub.Protocol_SocialFriendAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountRecords myRecords = InPacket.DecodeAccountRecords();
                        CSNetBase.FriendDataPack friendList = InPacket.DecodeFriendDataPack();
                        CSNetBase.AccountRecordAckData friendReqList = InPacket.DecodeAccountRecordAckData();

                        SocialFriendAck(nResult, myRecords, friendList, friendReqList);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_SocialMailAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.MailPack mailPack = InPacket.DecodeMailPack();

                        SocialMailAck(nResult, mailPack);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_BackMainAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccountBrief accountBrief = InPacket.DecodeAccountBrief();

                        BackMainAck(nResult, accountBrief);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_FriendShopAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.FriendPtItemList friendShop = InPacket.DecodeFriendPtItemList();

                        FriendShopAck(nResult, friendShop);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_DailyEventAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.DaliyEventInfo eventInfo = InPacket.DecodeDaliyEventInfo();

                        DailyEventAck(nResult, eventInfo);
                    }
                    break;
                case Protocol_MigrationStub.Protocol_AccomplishmentAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.AccomplishmentPack dataPack = InPacket.DecodeAccomplishmentPack();

                        AccomplishmentAck(nResult, dataPack);
                    }
                    break;
                // The chapter info is decoded before the node info, matching the handler's
                // parameter order.
                case Protocol_MigrationStub.Protocol_TakeRandomBossNodeAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardChapterInfo chapterInfo = InPacket.DecodeCardChapterInfo();
                        CSNetBase.GameNodeInfo nodeInfo = InPacket.DecodeGameNodeInfo();

                        TakeRandomBossNodeAck(nResult, chapterInfo, nodeInfo);
                    }
                    break;
                // Decodes a GameNodeDetail, the same type that CardBattleStub's GameNodeStartAck
                // decodes.
                case Protocol_MigrationStub.Protocol_TakeRandomBossBattleAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.GameNodeDetail curNodeDetail = InPacket.DecodeGameNodeDetail();

                        TakeRandomBossBattleAck(nResult, curNodeDetail);
                    }
                    break;


            }
        }
    }

    /// CardBattleStub의 RPC 함수 Stub 정의.
    public class CardBattleStub : CSStub
    {
        /// <summary>
        /// Empty constructor for the third stub, which uses the same dispatch scheme.
        /// </summary>
        public CardBattleStub() { }

        public virtual void CardDungeonChapterInfoAck(int nResult, CSNetBase.CardDungeonChapterInfo dungeonChapterInfo)
        {
        }

        public virtual void ChapterGameNodeListAck(int nResult, CSNetBase.GameNodeList gameNodeList)
        {
        }

        public virtual void NextChapterAck(int nResult, CSNetBase.CardDungeonChapterInfo dungeonChapterInfo, CSNetBase.GameNodeList gameNodeList)
        {
        }

        public virtual void GameNodeCompleteAck(int nResult, uint nCurChapterId, uint nCurNodeIdx)
        {
        }

        public virtual void GameNodeStartAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail)
        {
        }

        public virtual void RandomBossInviteAck(int nResult, CSNetBase.IDList lInvitee)
        {
        }

        /// <summary>
        /// Reads the protocol uint and switches on it; a value without a case calls no handler.
        /// </summary>
        public override void ProcessPacket(ref CSInPacket InPacket)
        {
            Protocol_CardBattleStub nProtocol = (Protocol_CardBattleStub)InPacket.DecodeUINT();

            switch (nProtocol)
            {
                case Protocol_CardBattleStub.Protocol_CardDungeonChapterInfoAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardDungeonChapterInfo dungeonChapterInfo = InPacket.DecodeCardDungeonChapterInfo();

                        CardDungeonChapterInfoAck(nResult, dungeonChapterInfo);
                    }
                    break;
                case Protocol_CardBattleStub.Protocol_ChapterGameNodeListAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.GameNodeList gameNodeList = InPacket.DecodeGameNodeList();

                        ChapterGameNodeListAck(nResult, gameNodeList);
                    }
                    break;
                // Decodes the chapter info first and then the node list, the same two types that
                // the two preceding cases read separately.
                case Protocol_CardBattleStub.Protocol_NextChapterAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.CardDungeonChapterInfo dungeonChapterInfo = InPacket.DecodeCardDungeonChapterInfo();
                        CSNetBase.GameNodeList gameNodeList = InPacket.DecodeGameNodeList();

                        NextChapterAck(nResult, dungeonChapterInfo, gameNodeList);
                    }
                    break;
                // After the result come two plain uints, chapter id and then node index, read with
                // DecodeULONG.
                case Protocol_CardBattleStub.Protocol_GameNodeCompleteAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        uint nCurChapterId = InPacket.DecodeULONG();
                        uint nCurNodeIdx = InPacket.DecodeULONG();

                        GameNodeCompleteAck(nResult, nCurChapterId, nCurNodeIdx);
                    }
                    break;
                case Protocol_CardBattleStub.Protocol_GameNodeStartAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.GameNodeDetail curNodeDetail = InPacket.DecodeGameNodeDetail();

                        GameNodeStartAck(nResult, curNodeDetail);
                    }
                    break;
                // Decodes an IDList, the same list type the friend batch proxies encode, and
                // passes it to RandomBossInviteAck.
                case Protocol_CardBattleStub.Protocol_RandomBossInviteAck:
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.IDList lInvitee = InPacket.DecodeIDList();

                        RandomBossInviteAck(nResult, lInvitee);
                    }
                    break;


            }
        }
    }






}
