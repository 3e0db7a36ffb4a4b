/*
 * Holds the client's per-session game state in one process-wide object: login credentials, card
 * and item inventories, formations, social lists, mail, shops, season battle and battle-array data
 * from the server. The On...Ack methods apply server replies by editing these fields in place. The
 * helper methods combine inventory entries with the static tables in MLDB to derive values such as
 * formation totals, card levels, enhance costs and sell prices. InitData loads stored credentials,
 * SaveAccount writes them back, and LogoutAccount blanks them and replaces most per-account
 * objects with fresh instances. Cards move between mDictCardInventory and mDictBACardInventory
 * when a base's defense formation changes, so card lookups check the main inventory first and the
 * battle-array inventory second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Singleton: the constructor is private, and every caller reaches the one object through Instance.
/// </summary>
public class MSceneData
{
    /// <summary>
    /// Created once by the static constructor before any access to Instance, so it is never null
    /// when read through the property.
    /// </summary>
    private static MSceneData _instance;

    // server information
    public string mIP = "203.0.113.10";

    /// <summary>
    /// Port used together with mIP to reach the server.
    /// </summary>
    public int mPort = 10200;

    public uint mCurSceneId;
    public MESceneInitFlag mSceneInitParam;//Initialize param flag of adventure and equiment compose scene
    public uint mSceneInitParam1; // for adventure StandbyMenu open select site parameter, ...

    public float mTalkPrintSpeed = 0.05f;
    public float mMainSoundTrackTime;

    public int mBAOpenLv = 10;
    public uint mBARankGap = 100;

    // account information
    public string msAccountId = string.Empty;
    /// <summary>
    /// Together with msAccountId, loaded from PlayerPrefs by InitData and written back by
    /// SaveAccount; LogoutAccount sets both to empty strings in memory and in PlayerPrefs.
    /// </summary>
    public string msAccountPw = string.Empty;
    /// <summary>
    /// Overwritten from SystemInfo.deviceUniqueIdentifier on every InitData call.
    /// </summary>
    public string msDeviceId = string.Empty;
    /// <summary>
    /// Byte flag; LogoutAccount resets it to 0.
    /// </summary>
    public byte mbIsAdult = 0;
    public CSNetBase.UserInfo360 mUserInfo360;
    public CSNetBase.UserInfoUC mUserInfoUC;

    // viberate command
    public bool mbPendingViberate = false;
    /// <summary>
    /// Set with mbPendingViberate and mtViberateDelay by AppendViberate; ClearViberate and
    /// LogoutAccount reset all three together.
    /// </summary>
    public bool mbViberateCamera = false;
    /// <summary>
    /// Holds the delay passed to the most recent AppendViberate call; a later call overwrites it,
    /// because only one vibration is pending at a time.
    /// </summary>
    public float mtViberateDelay = 0.0f;

    // gamne start notification
    public CSNetBase.GameStartNoti mGameStartNoti;

    // storage
    public Dictionary<long, CSNetBase.CardInfo> mDictCardInventory = new Dictionary<long, CSNetBase.CardInfo>();
    /// <summary>
    /// Keyed by item ID rather than by a serial, so each item kind has one entry whose nItemCount
    /// holds the stack size.
    /// </summary>
    public Dictionary<uint, CSNetBase.ItemInfo> mDictItemInventory = new Dictionary<uint, CSNetBase.ItemInfo>();
    /// <summary>
    /// Keyed by a long serial, like the card inventory.
    /// </summary>
    public Dictionary<long, CSNetBase.TimeBaseItemInfo> mDictTimeBaseItemInventory = new Dictionary<long, CSNetBase.TimeBaseItemInfo>();

    // account detail
    public CSNetBase.AccountInfo mAccountData = new CSNetBase.AccountInfo();

    // account brief
    public CSNetBase.AccountBrief mAccountBrief = new CSNetBase.AccountBrief();
    /// <summary>
    /// Last status picked by GenOneBriefStatus; reset to None on logout.
    /// </summary>
    public MGameDefines.MEAccountBriefStatus mAccountBriefStatus = MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
    /// <summary>
    /// Starts at the time the singleton is built and is set to the current time again on logout.
    /// </summary>
    public DateTime mHealthUpdateTime = DateTime.Now;

    // daily reward
    public CSNetBase.DaliyRewardList mDaliyRewardList = new CSNetBase.DaliyRewardList();

    // map info
    public CSNetBase.UserMapInfo mUserMapInfo = new CSNetBase.UserMapInfo();
    /// <summary>
    /// Its ChapterList is searched by GetCurrentChapter for the chapter whose ID equals
    /// mGameNodes.nChapterId.
    /// </summary>
    public CSNetBase.CardDungeonChapterInfo mCurrentCardDungeon = new CSNetBase.CardDungeonChapterInfo();
    /// <summary>
    /// NodeList and nCurNodeIdx drive GetCurGameNode, GetNextNodeType, IsCurrentChapterFinished and
    /// both progress methods.
    /// </summary>
    public CSNetBase.GameNodeList mGameNodes = new CSNetBase.GameNodeList();

    // card operation system
    public CardOperationExchangeContext mCardOpExchangeContext = new CardOperationExchangeContext();
    /// <summary>
    /// Recreated on logout along with the exchange context; RemoveCard also notifies the exchange
    /// context when a card leaves the inventory.
    /// </summary>
    public CardOpCompositeContext mCardOpCompositeContext = new CardOpCompositeContext();
    public CardOpSellContext mCardOpSale = new CardOpSellContext();

    // rankings
    public CSNetBase.AccountRecords mMyRecords = new CSNetBase.AccountRecords();
    /// <summary>
    /// Reset on logout together with mMyRecords.
    /// </summary>
    public CSNetBase.AccountRecordAckData mSocialRankPage = new CSNetBase.AccountRecordAckData();

    // friend
    public CSNetBase.FriendDataPack mSocialFriend = new CSNetBase.FriendDataPack();
    /// <summary>
    /// Pending incoming friend requests; they are added by OnNewRequestAck and leave through
    /// OnFriendConfirmAck (into mSocialFriend) or OnFriendReqDelAck.
    /// </summary>
    public CSNetBase.AccountRecordAckData mSocialFriendRequest = new CSNetBase.AccountRecordAckData();
    /// <summary>
    /// OnFriendRequestAck removes an entry from this list once a request has been sent to it.
    /// </summary>
    public CSNetBase.AccountRecordAckData mSocialFriendRecommend = new CSNetBase.AccountRecordAckData();
    /// <summary>
    /// Searched by GetAccountRecordDataFriendSearch, which returns the stored entry itself.
    /// </summary>
    public CSNetBase.AccountRecordAckData mSocialFriendSearchRet = new CSNetBase.AccountRecordAckData();

    // Mail
    public CSNetBase.MailPack mMailData = new CSNetBase.MailPack();

    // Friend Shop
    public CSNetBase.FriendPtItemList mFriendShop = new CSNetBase.FriendPtItemList();

    // Cash Item Shop
    public CSNetBase.CashItemList mCashItemShop = new CSNetBase.CashItemList();

    // Vip
    public CSNetBase.VIPContent mVIPContent = new CSNetBase.VIPContent();

    // Card Coupon
    public CSNetBase.CashCouponList mCashCouponList = new CSNetBase.CashCouponList();

    // Season battle
    public ClientMatchSeason mMatchSeason = new ClientMatchSeason();
    /// <summary>
    /// UpdateRivalBySeasonBattleLog reads nRivalASN and bWon from here, and
    /// GetSeasonBattleEnemyNpcInfo indexes enemyInfo.EnemyCards.
    /// </summary>
    public CSNetBase.SeasonBattleLog mSeasonBattleLog = new CSNetBase.SeasonBattleLog();

    // Random Boss
    public CSNetBase.CardChapterInfo mRandomChapterInfo = new CSNetBase.CardChapterInfo();
    /// <summary>
    /// Reset on logout with the other random boss fields.
    /// </summary>
    public CSNetBase.GameNodeDetail mRandomBossNodeDetail = new CSNetBase.GameNodeDetail();
    public CSNetBase.GameNodeInfo mRandomBossNodeInfo = new CSNetBase.GameNodeInfo();
    /// <summary>
    /// Set to the current time on logout; it is not read anywhere in this class.
    /// </summary>
    public DateTime mRandomBossRecvTime = DateTime.Now;

    // action map
    public CSNetBase.ActionMapList mActionMapList = new CSNetBase.ActionMapList();

    // win card
    public CSNetBase.WinCardContext mWinCardContext = new CSNetBase.WinCardContext();

    // BA base defense cardinvens
    public Dictionary<long, CSNetBase.CardInfo> mDictBACardInventory = new Dictionary<long, CSNetBase.CardInfo>();

    // 1. login ack BattleArraySummaryInfo -- server sends small packet
    // 2. BA open dialog send BattleArrayUserInfoReq - server sends the info
    public CSNetBase.BattleArrayUserInfo mBattleArrayUserInfo = new CSNetBase.BattleArrayUserInfo();
    /// <summary>
    /// IsBaseOnShield measures the elapsed seconds from this time to decide whether a base's shield
    /// time has run out.
    /// </summary>
    public DateTime mBAUserInfoRecvTime = DateTime.Now;

    // rival ba info is assigned when we receive the request from server start replay. it is assigned by request from server
    public CSNetBase.BattleArrayUserInfo mBattleArrayRivalUserInfo = new CSNetBase.BattleArrayUserInfo();

    // rival card BA inven data. it is filled with invenUpdate when replaying
    public Dictionary<long, CSNetBase.CardInfo> mRivalCardBAInven = new Dictionary<long, CSNetBase.CardInfo>();

    // replay BA inven data. it is filled with invenUpdate when replaying
    public Dictionary<long, CSNetBase.CardInfo> mReplayCardBAInven = new Dictionary<long, CSNetBase.CardInfo>();

    /// <summary>
    /// Private, so no code outside the class can build a second instance.
    /// </summary>
    private MSceneData()
    {
    }

    /// <summary>
    /// Runs once, before the first use of the type, which gives the singleton its value without any
    /// locking in Instance.
    /// </summary>
    static MSceneData()
    {
        MSceneData._instance = new MSceneData();
    }

    /// <summary>
    /// Returns the shared object; every field read through it is shared by all callers.
    /// </summary>
    public static MSceneData Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Returns without queuing anything when the vibrate auto option bit is set, so setting that
    /// bit suppresses vibration. Otherwise it overwrites any earlier pending request rather than
    /// queuing a second one.
    /// </summary>
    public void AppendViberate(float fDelay,  bool bShakeCamera)
    {
        if (IsAutoOptionSet(ENetAutoOption.ENetAuto_VibrateSetting))
            return;

        mbPendingViberate = true;
        mtViberateDelay = fDelay;
        mbViberateCamera = bShakeCamera;
    }

    /// <summary>
    /// Resets the same three fields that LogoutAccount resets inline.
    /// </summary>
    public void ClearViberate()
    {
        mbPendingViberate = false;
        mtViberateDelay = 0.0f;
        mbViberateCamera = false;
    }
    /// <summary>
    /// The device ID is refreshed on every call. Each credential is overwritten only when its key
    /// exists, so a missing key leaves the current in-memory value, which starts as an empty
    /// string.
    /// </summary>
    public void InitData()
    {
        msDeviceId = SystemInfo.deviceUniqueIdentifier;
        if (PlayerPrefs.HasKey("Game_Account_Name"))
        {
            msAccountId = PlayerPrefs.GetString("Game_Account_Name");
        }
        if (PlayerPrefs.HasKey("Game_Account_Password"))
        {
            msAccountPw = PlayerPrefs.GetString("Game_Account_Password");
        }
    }

    /// <summary>
    /// Uses the same two keys InitData reads, so the next InitData call restores whatever is in
    /// memory now.
    /// </summary>
    public void SaveAccount()
    {
        PlayerPrefs.SetString("Game_Account_Name", msAccountId);
        PlayerPrefs.SetString("Game_Account_Password", msAccountPw);
    }

    /// <summary>
    /// Writes empty strings instead of deleting the keys, so HasKey stays true and a later InitData
    /// loads empty credentials. Per-account fields are replaced with new instances rather than
    /// cleared, so code that still holds a reference to an old object keeps seeing the old data.
    /// </summary>
    public void LogoutAccount()
    {
        PlayerPrefs.SetString("Game_Account_Name", string.Empty);
        PlayerPrefs.SetString("Game_Account_Password", string.Empty);
        msAccountId = string.Empty;
        msAccountPw = string.Empty;

        mbIsAdult = 0;

        mbPendingViberate = false;
        mbViberateCamera = false;
        mtViberateDelay = 0.0f;

        // The two dictionaries are cleared in place, so references to them stay valid and show
        // them empty.
        mDictCardInventory.Clear();
        mDictItemInventory.Clear();
        mAccountData = new CSNetBase.AccountInfo();
        mAccountBrief = new CSNetBase.AccountBrief();
        mHealthUpdateTime = DateTime.Now;
        mAccountBriefStatus = MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;

        mDaliyRewardList = new CSNetBase.DaliyRewardList();
        mUserMapInfo = new CSNetBase.UserMapInfo();
        mCurrentCardDungeon = new CSNetBase.CardDungeonChapterInfo();
        mGameNodes = new CSNetBase.GameNodeList();

        mCardOpExchangeContext = new CardOperationExchangeContext();
        mCardOpCompositeContext = new CardOpCompositeContext();

        mMyRecords = new CSNetBase.AccountRecords();
        mSocialRankPage = new CSNetBase.AccountRecordAckData();

        mSocialFriend = new CSNetBase.FriendDataPack();
        mSocialFriendRequest = new CSNetBase.AccountRecordAckData();
        mSocialFriendRecommend = new CSNetBase.AccountRecordAckData();
        mSocialFriendSearchRet = new CSNetBase.AccountRecordAckData();

        mMailData = new CSNetBase.MailPack();
        mFriendShop = new CSNetBase.FriendPtItemList();
        mCashItemShop = new CSNetBase.CashItemList();
        mVIPContent = new CSNetBase.VIPContent();
        mCashCouponList = new CSNetBase.CashCouponList();

        mMatchSeason = new ClientMatchSeason();
        mSeasonBattleLog = new CSNetBase.SeasonBattleLog();

        mRandomChapterInfo = new CSNetBase.CardChapterInfo();
        mRandomBossNodeDetail = new CSNetBase.GameNodeDetail();
        mRandomBossNodeInfo = new CSNetBase.GameNodeInfo();
        mRandomBossRecvTime = DateTime.Now;

        mActionMapList = new CSNetBase.ActionMapList();

        mWinCardContext = new CSNetBase.WinCardContext();

        mBattleArrayUserInfo = new CSNetBase.BattleArrayUserInfo();
    }

    /// <summary>
    /// Checks the length first, 3 to 6 characters inclusive, and then that only ASCII letters and
    /// digits are used. sWarning receives a localized message only on failure and is left untouched
    /// on success. Example: "ab1" passes, "ab" fails on length and "abc_1" fails on content.
    /// </summary>
    public bool IsValidAccountId(string sAccountId, ref string sWarning)
    {
        if ((sAccountId.Length < 3) || (sAccountId.Length > 6))
        {
            sWarning = MLDB.Instance.GetString("InvalidAccountIdLength");
            return false;
        }
        if (!Regex.IsMatch(sAccountId, "^[a-zA-Z0-9]+$"))
        {
            sWarning = MLDB.Instance.GetString("InvalidAccountIdContent");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same character rule as account IDs but 6 to 12 characters: "abc123" passes, "abc12" fails on
    /// length and "abc 123" fails on content.
    /// </summary>
    public bool IsValidPassword(string sPw, ref string sWarning)
    {
        if ((sPw.Length < 6) || (sPw.Length > 12))
        {
            sWarning = MLDB.Instance.GetString("InvalidPasswordLength");
            return false;
        }
        if (!Regex.IsMatch(sPw, "^[a-zA-Z0-9]+$"))
        {
            sWarning = MLDB.Instance.GetString("InvalidPasswordContent");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies the same 3-to-6 length rule as account IDs, but any character the GUI font can
    /// render is allowed, except spaces and underscores. A name can therefore contain non-ASCII
    /// characters that IsValidAccountId would reject.
    /// </summary>
    public bool IsValidCharacterName(string sCharName, ref string sWarning)
    {
        if ((sCharName.Length < 3) || (sCharName.Length > 6))
        {
            sWarning = MLDB.Instance.GetString("InvalidCharNameLength");
            return false;
        }
        else if (!MGUIManager.Instance.HasFont(sCharName) || sCharName.Contains(" ") || sCharName.Contains("_"))
        {
            sWarning = MLDB.Instance.GetString("InvalidCharNameFont");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the input with MD5. BitConverter produces dash-separated uppercase
    /// hex pairs, and removing the dashes and lowercasing gives a 32-character lowercase hex
    /// string.
    /// </summary>
    public string MD5Pw(string sPw)
    {
        MD5 md5 = MD5.Create();
        byte[] pwByte = md5.ComputeHash(Encoding.UTF8.GetBytes(sPw));
        string sRet = BitConverter.ToString(pwByte).Replace("-", string.Empty).ToLower();
        return sRet;
    }

    /// <summary>
    /// A slot value of 0 marks an empty slot, so the result is true as soon as any slot holds a
    /// positive serial.
    /// </summary>
    public bool TeamHasCardForQuest()
    {
        foreach (long srl in mAccountData.FormationCardSrls)
        {
            if (srl > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as TeamHasCardForQuest, applied to the PK formation list.
    /// </summary>
    public bool TeamHasCardForPK()
    {
        foreach (long srl in mAccountData.PKFormationCardSrls)
        {
            if (srl > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires at least five slots and no slot equal to 0. Example: [5,8,0,3,9] fails because of
    /// the zero, and a four-slot list fails on its count.
    /// </summary>
    public bool TeamHasEnoughCardForPK()
    {
        if (mAccountData.PKFormationCardSrls.Count < 5)
        {
            return false;
        }

        foreach (long srl in mAccountData.PKFormationCardSrls)
        {
            if (srl == 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the card ID of the first slot whose serial is in the main inventory; empty slots and
    /// cards held in the battle-array inventory are skipped. Returns 0 when nothing matches.
    /// </summary>
    public uint GetLeadCardID()
    {
        foreach (long srl in mAccountData.FormationCardSrls)
        {
            if (mDictCardInventory.ContainsKey(srl))
            {
                return mDictCardInventory[srl].nCardID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same as GetLeadCardID, applied to the PK formation.
    /// </summary>
    public uint GetLeadPKCardID()
    {
        foreach (long srl in mAccountData.PKFormationCardSrls)
        {
            if (mDictCardInventory.ContainsKey(srl))
            {
                return mDictCardInventory[srl].nCardID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Turns total account experience into a level through MLDB and reads Leadership from that
    /// level's team property row. Returns 0 when the table has no row for the level.
    /// </summary>
    public uint GetTeamMaxLeadership()
    {
        uint accountLv = MLDB.Instance.GetAccountLevel(mAccountData.nExpAll);
        MGameDefines.TeamProperty teamLvProperty = new MGameDefines.TeamProperty();
        if (MLDB.Instance.GetTeamProperty(accountLv, ref teamLvProperty))
        {
            return teamLvProperty.Leadership;           
        }
        return 0;
    }

    /// <summary>
    /// Uses the same experience-to-level conversion that GetTeamMaxLeadership uses.
    /// </summary>
    public uint GetTeamLevel()
    {
        return MLDB.Instance.GetAccountLevel(mAccountData.nExpAll);
    }

    public MGameDefines.CardFormationOverall GetFormationOverall()
    {
        return CalcFormationOverall(mAccountData.FormationCardSrls);
    }

    public MGameDefines.CardFormationOverall GetPKFormationOverall()
    {
        return CalcFormationOverall(mAccountData.PKFormationCardSrls);
    }

    /// <summary>
    /// Each serial is looked up in the main inventory, then the battle-array inventory, then the
    /// rival inventory filled during replay. A serial found nowhere, or a card without a table
    /// entry, adds nothing to the totals. MaxLeadership comes from the team level and Leadership is
    /// the sum over the cards, so a caller can compare the two.
    /// </summary>
    public MGameDefines.CardFormationOverall CalcFormationOverall(List<long> FormationCardSrls)
    {
        MGameDefines.CardFormationOverall overall = new MGameDefines.CardFormationOverall();
        overall.MaxLeadership = GetTeamMaxLeadership();
        foreach (long cardSrl in FormationCardSrls)
        {
            CSNetBase.CardInfo invenInfo = GetInvenCardInfo(cardSrl);

            // try BA first inven
            if(invenInfo == null)
            {
                invenInfo = GetBACardInfo(cardSrl);
            }

            // try BA user info
            if (invenInfo == null)
            {
                invenInfo = GetBACardInfo(cardSrl);
            }

            // BA Rival card inven during replay
            if (invenInfo == null)
            {
                invenInfo = GetBARivalCardInfo(cardSrl);
            }

            if (invenInfo != null)
            {
                MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(invenInfo.nCardID);
                uint cardOverall = 0;
                if (cardBase != null)
                {
                    overall.HP += invenInfo.nHP;
                    overall.MP += invenInfo.nMP;
                    overall.Atk += invenInfo.nAtk;
                    overall.Def += invenInfo.nDef;
                    overall.Agi += invenInfo.nAgi;
                    overall.Wis += invenInfo.nWis;

                    // The rank-and-border rate times the sum of the six stats is truncated to
                    // uint. Example: a rate of 1.25 and stats summing to 301 give 376.25, stored
                    // as 376.
                    cardOverall = (uint)(MLDB.Instance.GetCardOverallRate(cardBase.Rank, cardBase.Border) *
                        (invenInfo.nHP + invenInfo.nMP + invenInfo.nAtk + invenInfo.nDef + invenInfo.nAgi + invenInfo.nWis));
                    overall.Leadership += cardBase.Leadership;
                }
                overall.Overall += cardOverall;
            }
        }
        return overall;
    }

    /// <summary>
    /// Non-positive serials return false at once, so the 0 used for empty slots never counts as
    /// being in the formation.
    /// </summary>
    public bool IsInQuestFormation(long cardSrl)
    {
        if (cardSrl <= 0)
            return false;

        return mAccountData.FormationCardSrls.Contains(cardSrl);
    }

    public bool IsInPKFormation(long cardSrl)
    {
        if (cardSrl <= 0)
            return false;

        return mAccountData.PKFormationCardSrls.Contains(cardSrl);
    }

    /// <summary>
    /// Treats the step as a bit mask and is true if any of its bits is set in nTutorialState.
    /// </summary>
    public bool IsTutorialDone(ENetTutorialStep flag)
    {
        return ((uint)flag &
            mAccountData.nTutorialState) > 0;
    }

    /// <summary>
    /// Step 0 always counts as current. Otherwise a step is current when the step at half its value
    /// is done and the step itself is not. Example: flag 8 checks that bit 4 is set and bit 8 is
    /// clear. For flag 1, half is 0, so the first test never passes and the result is false.
    /// </summary>
    public bool IsOnTutorial(ENetTutorialStep flag)
    {
        if ((uint)flag == 0)
            return true;

        if (((uint)flag / 2 & mAccountData.nTutorialState) > 0 &&
            ((uint)flag & mAccountData.nTutorialState) == 0)
            return true;

        return false;
    }

    /// <summary>
    /// Only ORs bits in; nothing in this class clears tutorial bits.
    /// </summary>
    public void SetTutorialDone(ENetTutorialStep flag)
    {
        mAccountData.nTutorialState |= (uint)flag;
    }

    /// <summary>
    /// If any bit of the flag is set, all of its bits are cleared; otherwise they are all set. A
    /// multi-bit flag therefore collapses to cleared as soon as one of its bits is on.
    /// </summary>
    public void ToggleAutoOption(ENetAutoOption flag)
    {
        if (IsAutoOptionSet(flag))
            mAccountData.nAutoOption &= ~(uint)flag;
        else
            mAccountData.nAutoOption |= (uint)flag;
    }

    /// <summary>
    /// Any-bit test, the same form as IsTutorialDone.
    /// </summary>
    public bool IsAutoOptionSet(ENetAutoOption flag)
    {
        return ((uint)flag & mAccountData.nAutoOption) > 0;
    }

    /// <summary>
    /// A pending random boss node always wins. Otherwise the method starts at a random status and
    /// walks forward, wrapping back to Map, for at most (int)Max tries. The first status that
    /// GetAvailableBriefStatus accepts is stored in mAccountBriefStatus and returned. If none is
    /// accepted it returns None and leaves mAccountBriefStatus unchanged.
    /// </summary>
    public MGameDefines.MEAccountBriefStatus GenOneBriefStatus()
    {
        // this is first rule
        if (mAccountBrief.nRandomBossNodeSrl > 0)
        {
            mAccountBriefStatus = MGameDefines.MEAccountBriefStatus.MEAccountBrief_RandomBoss;
            return mAccountBriefStatus;
        }

        // Uses the float overload of Random.Range and truncates the result, so the start is a
        // whole status value from Map upward.
        MGameDefines.MEAccountBriefStatus beginStatus = 
            (MGameDefines.MEAccountBriefStatus)(int)UnityEngine.Random.Range((float)MGameDefines.MEAccountBriefStatus.MEAccountBrief_Map, (float)MGameDefines.MEAccountBriefStatus.MEAccountBrief_Max);
        for (int i = 0; i < (int)MGameDefines.MEAccountBriefStatus.MEAccountBrief_Max; ++i )
        {
            MGameDefines.MEAccountBriefStatus availableStatus = GetAvailableBriefStatus(beginStatus);
            if (availableStatus != MGameDefines.MEAccountBriefStatus.MEAccountBrief_None)
            {
                mAccountBriefStatus = availableStatus;
                return availableStatus;
            }

            // move to next
            if ((int)beginStatus + 1 >= (int)MGameDefines.MEAccountBriefStatus.MEAccountBrief_Max)
            {
                beginStatus = MGameDefines.MEAccountBriefStatus.MEAccountBrief_Map;
            }
            else
            {
                beginStatus = (MGameDefines.MEAccountBriefStatus)((int)beginStatus + 1);
            }
        }

        return MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
    }

    /// <summary>
    /// Returns start when its condition holds and None otherwise. Statuses without a case, such as
    /// MakeFriend, are always accepted. The health threshold of 2 is shared: Map needs at least 2
    /// plus some map brief entries, and RecoverHealth needs less than 2, so those two hints never
    /// both apply.
    /// </summary>
    private MGameDefines.MEAccountBriefStatus GetAvailableBriefStatus(MGameDefines.MEAccountBriefStatus start)
    {
        switch(start)
        {
            case MGameDefines.MEAccountBriefStatus.MEAccountBrief_Map:
                if ((mAccountData.nHealth < 2) || (mAccountBrief.MapBrief.Count <= 0))
                {
                    return MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
                }
                break;
            case MGameDefines.MEAccountBriefStatus.MEAccountBrief_MakeFriend:
                break;
            case MGameDefines.MEAccountBriefStatus.MEAccountBrief_GoActionMap:
                // Accepted when either the ordinary or the senior entry item is held.
                if ((GetInvenItemCount((uint)MGameDefines.MEItemConst.ActionEnterItem) <= 0) && (GetInvenItemCount((uint)MGameDefines.MEItemConst.ActionEnterSeniorItem) <= 0))
                {
                    return MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
                }
                break;
            case MGameDefines.MEAccountBriefStatus.MEAccountBrief_EnhanceCard:
                // Needs at least one card in the main inventory that has reached its rank's
                // maximum level.
                if (GetMaxLvCardCount() <= 0)
                {
                    return MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
                }
                break;
            case MGameDefines.MEAccountBriefStatus.MEAccountBrief_RecoverHealth:
                if (mAccountData.nHealth >= 2)
                {
                    return MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
                }
                break;
            case MGameDefines.MEAccountBriefStatus.MEAccountBrief_SeasonBattle:
                if (GetInvenItemCount((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId) <= 0)
                {
                    return MGameDefines.MEAccountBriefStatus.MEAccountBrief_None;
                }
                break;
        }

        return start;
    }

    /// <summary>
    /// Linear search of the brief's action map events by map ID.
    /// </summary>
    public bool IsActionMapEvent(uint nMapId)
    {
        foreach (CSNetBase.EventBrief eventBrief in mAccountBrief.ActionMapEvent)
        {
            if (eventBrief.nMapId == nMapId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces the first occurrence of nForgetSkill at the same index, so skill order is kept, and
    /// clears the card's pending flag. Example: [10,20,30] with forget 20 and replace 40 becomes
    /// [10,40,30]. The main inventory is checked before the battle-array one. If the skill is
    /// absent, nothing changes and the flag stays set.
    /// </summary>
    public void UpdateCardSkill(long nCardSrl, uint nForgetSkill, uint nReplaceSkill)
    {
        if (mDictCardInventory.ContainsKey(nCardSrl))
        {
            int removeIdx = -1;
            for (int i = 0; i < mDictCardInventory[nCardSrl].LearnSkillList.Count; ++i)
            {
                if (mDictCardInventory[nCardSrl].LearnSkillList[i] == nForgetSkill)
                {
                    removeIdx = i;
                    break;
                }
            }

            if (removeIdx >= 0)
            {
                mDictCardInventory[nCardSrl].LearnSkillList.RemoveAt(removeIdx);
                mDictCardInventory[nCardSrl].LearnSkillList.Insert(removeIdx, nReplaceSkill);
                mDictCardInventory[nCardSrl].nSkillNeedUpdate = 0;
            }
        }
        else if (mDictBACardInventory.ContainsKey(nCardSrl))
        {
            int removeIdx = -1;
            for (int i = 0; i < mDictBACardInventory[nCardSrl].LearnSkillList.Count; ++i)
            {
                if (mDictBACardInventory[nCardSrl].LearnSkillList[i] == nForgetSkill)
                {
                    removeIdx = i;
                    break;
                }
            }

            if (removeIdx >= 0)
            {
                mDictBACardInventory[nCardSrl].LearnSkillList.RemoveAt(removeIdx);
                mDictBACardInventory[nCardSrl].LearnSkillList.Insert(removeIdx, nReplaceSkill);
                mDictBACardInventory[nCardSrl].nSkillNeedUpdate = 0;
            }
        }
    }

    /// <summary>
    /// Returns the first card with the pending skill flag, searching the main inventory and then
    /// the battle-array inventory, or null. Order within a dictionary follows its enumeration, not
    /// the serial values. Each UpdateCardSkill success clears one flag, so calling the two in turn
    /// works through every flagged card until this returns null.
    /// </summary>
    public CSNetBase.CardInfo GetNeedUpdateSkillCard()
    {
        foreach (CSNetBase.CardInfo cardInfo in mDictCardInventory.Values)
        {
            if (cardInfo.nSkillNeedUpdate > 0)
            {
                return cardInfo;
            }
        }

        foreach (CSNetBase.CardInfo cardInfo in mDictBACardInventory.Values)
        {
            if (cardInfo.nSkillNeedUpdate > 0)
            {
                return cardInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Removing a serial that is absent from the dictionary is a no-op. Formation slots are set to
    /// 0 rather than removed, so the formation lists keep their length and 0 marks the empty slot.
    /// IndexOf finds only the first slot holding the serial.
    /// </summary>
    public void RemoveCard(long cardSrl)
    {
        mDictCardInventory.Remove(cardSrl);
        mCardOpExchangeContext.OnRemoveInvenCard(cardSrl);

        int leader_idx = mAccountData.FormationCardSrls.IndexOf(cardSrl);
        if ((leader_idx >= 0) && (leader_idx < mAccountData.FormationCardSrls.Count))
        {
            mAccountData.FormationCardSrls[leader_idx] = 0;
        }

        leader_idx = mAccountData.PKFormationCardSrls.IndexOf(cardSrl);
        if ((leader_idx >= 0) && (leader_idx < mAccountData.PKFormationCardSrls.Count))
        {
            mAccountData.PKFormationCardSrls[leader_idx] = 0;
        }
    }

    /// <summary>
    /// Looks only in the main inventory, so a card in the battle-array inventory yields 0.
    /// </summary>
    public uint GetInvenCardId(long cardSrl)
    {
        if (mDictCardInventory.ContainsKey(cardSrl))
        {
            return mDictCardInventory[cardSrl].nCardID;
        }

        return 0;
    }

    /// <summary>
    /// Main inventory only; returns null when the serial is absent or when MLDB has no entry for
    /// the card ID.
    /// </summary>
    public MGameDefines.CardBase GetInvenCardBase(long cardSrl)
    {
        if (mDictCardInventory.ContainsKey(cardSrl))
        {
            CSNetBase.CardInfo invenInfo = mDictCardInventory[cardSrl];
            return MLDB.Instance.GetCardBase(invenInfo.nCardID);
        }

        return null;
    }

    public CSNetBase.CardInfo GetInvenCardInfo(long cardSrl)
    {
        if (mDictCardInventory.ContainsKey(cardSrl))
        {
            return mDictCardInventory[cardSrl];
        }

        return null;
    }

    /// <summary>
    /// Collects the serials of every main-inventory copy of the given card ID; the list is empty
    /// when there are none.
    /// </summary>
    public List<long> GetInvenCardByID(uint cardid)
    {
        List<long> rList = new List<long>();

        foreach(CSNetBase.CardInfo cardInfo in mDictCardInventory.Values)
        {
            if (cardInfo.nCardID == cardid)
            {
                rList.Add(cardInfo.nCardSrl);
            }
        }

        return rList;
    }

    /// <summary>
    /// Both source cards go through RemoveCard, which also clears their formation slots, before the
    /// upgraded card is added. Because removal comes first, an upgraded card that reuses one of
    /// those serials finds the key free; Dictionary.Add throws if the serial is still present.
    /// </summary>
    public void OnCardUpgradeAck(CSNetBase.CardUpgradeResult upgradeRet)
    {
        if (mDictCardInventory.ContainsKey(upgradeRet.BaseCard))
        {
            RemoveCard(upgradeRet.BaseCard);
        }
        if (mDictCardInventory.ContainsKey(upgradeRet.BaseCardMat))
        {
            RemoveCard(upgradeRet.BaseCardMat);
        }
        mDictCardInventory.Add(upgradeRet.CardUpgraded.nCardSrl, upgradeRet.CardUpgraded);
    }

    /// <summary>
    /// Collects other main-inventory copies of the same card ID whose level has reached the rank's
    /// limit in mDictMaxLvLimit; the card itself is excluded. The list is empty when the upgrade
    /// card is not in the main inventory.
    /// </summary>
    public List<long> GetUpgradeMatCard(long nUpgradeCardsrl)
    {
        List<long> rCardSrls = new List<long>();
        MGameDefines.CardBase upgradeCardInfo = GetInvenCardBase(nUpgradeCardsrl);
        if (upgradeCardInfo != null)
        {
            foreach (CSNetBase.CardInfo invenCardData in mDictCardInventory.Values)
            {
                if (invenCardData.nCardID == upgradeCardInfo.ID && invenCardData.nCardSrl != nUpgradeCardsrl)
                {
                    MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(invenCardData.nCardID);
                    uint cardLv = 1;
                    if (cardBase != null)
                    {
                        cardLv = MLDB.Instance.GetCardLv((uint)cardBase.GrownType, invenCardData.nExpAll);
                    }

                    if (cardLv >= MLDB.Instance.mDictMaxLvLimit[cardBase.Rank])
                    {
                        rCardSrls.Add(invenCardData.nCardSrl);
                    }
                }
            }
        }
        return rCardSrls;
    }

    /// <summary>
    /// Cost is (level + 1) times a factor that grows by 10 every 10 levels and tops out at 60 from
    /// level 50 up. Example: level 9 costs 100, level 10 costs 220, level 25 costs 780 and level 55
    /// costs 3360. Returns 0 when the card is in neither inventory or has no table entry.
    /// </summary>
    public long GetCardEnhanceCost(long cardsrl)
    {
        long nCost = 0;

        CSNetBase.CardInfo serverInfo = GetInvenCardInfo(cardsrl);
        if (serverInfo == null)
        {
            serverInfo = GetBACardInfo(cardsrl);
        }

        if (serverInfo != null)
        {
            MGameDefines.CardBase invenCardInfo = MLDB.Instance.GetCardBase(serverInfo.nCardID);
            if (invenCardInfo != null)
            {
                uint nCardLv = MLDB.Instance.GetCardLv((uint)invenCardInfo.GrownType, serverInfo.nExpAll);
                nCost = (nCardLv + 1) * 10;
                if (nCardLv >= 10 && nCardLv < 20)
                {
                    nCost = (nCardLv + 1) * 20;
                }
                else if (nCardLv >= 20 && nCardLv < 30)
                {
                    nCost = (nCardLv + 1) * 30;
                }
                else if (nCardLv >= 30 && nCardLv < 40)
                {
                    nCost = (nCardLv + 1) * 40;
                }
                else if (nCardLv >= 40 && nCardLv < 50)
                {
                    nCost = (nCardLv + 1) * 50;
                }
                else if (nCardLv >= 50)
                {
                    nCost = (nCardLv + 1) * 60;
                }
            }
        }

        return nCost;
    }

    /// <summary>
    /// Same lookup order as the cost method: main inventory, then battle-array inventory; 0 when
    /// the card is unknown.
    /// </summary>
    public uint GetCardLv(long cardsrl)
    {
        CSNetBase.CardInfo serverInfo = GetInvenCardInfo(cardsrl);

        if (serverInfo == null)
        {
            serverInfo = GetBACardInfo(cardsrl);
        }

        if (serverInfo != null)
        {
            MGameDefines.CardBase invenCardInfo = MLDB.Instance.GetCardBase(serverInfo.nCardID);
            if (invenCardInfo != null)
            {
                return MLDB.Instance.GetCardLv((uint)invenCardInfo.GrownType, serverInfo.nExpAll);
            }
        }
        return 0;
    }

    /// <summary>
    /// Builds "current/max", for example "12/40", with the maximum taken from the card's rank;
    /// returns an empty string when the card is unknown.
    /// </summary>
    public string GetCardLvString(long cardsrl)
    {
        CSNetBase.CardInfo serverInfo = GetInvenCardInfo(cardsrl);
        if (serverInfo == null)
        {
            serverInfo = GetBACardInfo(cardsrl);
        }

        if (serverInfo != null)
        {
            MGameDefines.CardBase invenCardInfo = MLDB.Instance.GetCardBase(serverInfo.nCardID);
            if (invenCardInfo != null)
            {
                uint nMaxLvByRank = MLDB.Instance.GetCardMaxLv(invenCardInfo.Rank);
                return MLDB.Instance.GetCardLv((uint)invenCardInfo.GrownType, serverInfo.nExpAll).ToString() 
                    + "/" + nMaxLvByRank.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Leadership comes from the card's table entry, not from the stored card; 0 when either is
    /// missing.
    /// </summary>
    public uint GetCardLeadership(long cardsrl)
    {
        CSNetBase.CardInfo serverInfo = GetInvenCardInfo(cardsrl);
        if (serverInfo == null)
        {
            serverInfo = GetBACardInfo(cardsrl);
        }

        MGameDefines.CardBase cardBase = serverInfo != null ? MLDB.Instance.GetCardBase(serverInfo.nCardID) : null;
        if (serverInfo != null && cardBase != null)
        {
            return cardBase.Leadership;
        }
        return 0;
    }

    /// <summary>
    /// Counts main-inventory cards whose total experience meets the experience needed for their
    /// rank's maximum level, comparing experience rather than computed levels.
    /// </summary>
    public uint GetMaxLvCardCount()
    {
        uint ret = 0;
        foreach (CSNetBase.CardInfo serverInfo in mDictCardInventory.Values)
        {
            MGameDefines.CardBase invenCardInfo = MLDB.Instance.GetCardBase(serverInfo.nCardID);
            if (invenCardInfo != null)
            {
                uint cardMaxLv = MLDB.Instance.GetCardMaxLv(invenCardInfo.Rank);
                uint needExp = MLDB.Instance.GetCardExp((uint)invenCardInfo.GrownType, cardMaxLv);
                if (serverInfo.nExpAll >= needExp)
                {
                    ret++;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Base sale price plus 5 per level, so a 100-price card at level 12 sells for 160. The level
    /// can come from the battle-array inventory, but the card base is looked up in the main
    /// inventory only, so a card held only in battle array returns 0.
    /// </summary>
    public uint GetCardSellPrice(long cardsrl)
    {
        uint nCurLv = GetCardLv(cardsrl);
        MGameDefines.CardBase invenCardInfo = GetInvenCardBase(cardsrl);
        if (invenCardInfo != null)
        {
            return invenCardInfo.SalePrice + nCurLv * 5;
        }
        return 0;
    }

    /// <summary>
    /// 0 for item IDs with no inventory entry.
    /// </summary>
    public uint GetInvenItemCount(uint nItemId)
    {
        if (mDictItemInventory.ContainsKey(nItemId))
        {
            return mDictItemInventory[nItemId].nItemCount;
        }
        return 0;
    }

    /// <summary>
    /// With a VIP rank above 0, the cap for item IDs 1 and 2 is MaxPK, and for 10001 it is
    /// MaxAction, both from the first right of the matching VIP rank; the item table is not
    /// consulted for those IDs. Otherwise the cap is the table's MaxCount, where 0 means no cap.
    /// Any case without a cap returns false.
    /// </summary>
    public bool IsInvenItemFull(uint nItemId)
    {
        if ((nItemId == 1 || nItemId == 2) && mMyRecords.nVipRank > 0)
        {
            foreach (CSNetBase.VIPRankInfo VipRankInfo in mVIPContent.lRanks)
            {
                if (VipRankInfo.Rank == mMyRecords.nVipRank)
                {
                    if (VipRankInfo.lRights.Count > 0)
                    {
                        return GetInvenItemCount(nItemId) >= VipRankInfo.lRights[0].MaxPK;
                    }
                }
            }
        }
        else if ((nItemId == 10001) && mMyRecords.nVipRank > 0)
        {
            foreach (CSNetBase.VIPRankInfo VipRankInfo in mVIPContent.lRanks)
            {
                if (VipRankInfo.Rank == mMyRecords.nVipRank)
                {
                    if (VipRankInfo.lRights.Count > 0)
                    {
                        return GetInvenItemCount(nItemId) >= VipRankInfo.lRights[0].MaxAction;
                    }
                }
            }
        }
        else if (mDictItemInventory.ContainsKey(nItemId))
        {
            MGameDefines.ItemData itemData = new MGameDefines.ItemData();
            if (MLDB.Instance.GetItemData(nItemId, ref itemData))
            {
                if (itemData.MaxCount > 0)
                {
                    return mDictItemInventory[nItemId].nItemCount >= itemData.MaxCount;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only trims the incoming count through the ref parameter; it adds nothing to the inventory.
    /// It applies only when the item is already held and has a positive MaxCount. Example: 8 held,
    /// max 10, 5 incoming gives a total of 13, so the incoming count becomes 2.
    /// </summary>
    public void TryAddToInvenItem(ref CSNetBase.ItemBase itembase)
    {
        if (mDictItemInventory.ContainsKey(itembase.nItemID))
        {
            MGameDefines.ItemData itemData = new MGameDefines.ItemData();
            if (MLDB.Instance.GetItemData(itembase.nItemID, ref itemData))
            {
                if (itemData.MaxCount > 0)
                {
                    uint totalCount = itembase.nItemCount + mDictItemInventory[itembase.nItemID].nItemCount;
                    if (totalCount > itemData.MaxCount)
                    {
                        itembase.nItemCount -= totalCount - itemData.MaxCount;    
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deducts only when enough is held; otherwise nothing changes and the result is false. An
    /// entry used down to zero stays in the dictionary with a count of 0.
    /// </summary>
    public bool UsedInvenItem(uint nItemId, uint nCount)
    {
        if (mDictItemInventory.ContainsKey(nItemId)
            && mDictItemInventory[nItemId].nItemCount >= nCount)
        {
            mDictItemInventory[nItemId].nItemCount -= nCount;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sums the counts of held items whose table ItemType is 2; items missing from the table are
    /// skipped.
    /// </summary>
    public uint GetStrengthenItemCount()
    {
        uint ret = 0;
        foreach(CSNetBase.ItemInfo stItem in mDictItemInventory.Values)
        {
            MGameDefines.ItemData item = new MGameDefines.ItemData();
            if(MLDB.Instance.GetItemData(stItem.nItemID, ref item)
                && item.ItemType == 2 && stItem.nItemCount > 0)
            {
                ret += stItem.nItemCount;
            }
        }

        return ret;
    }

    /// <summary>
    /// Uses the same filter as GetStrengthenItemCount but returns new ItemBase copies keyed by item
    /// ID, so edits to the result do not reach the inventory.
    /// </summary>
    public Dictionary<uint, CSNetBase.ItemBase> GetStrengthenItemList()
    {
        Dictionary<uint, CSNetBase.ItemBase> rList = new Dictionary<uint, CSNetBase.ItemBase>();
        foreach (CSNetBase.ItemInfo stItem in mDictItemInventory.Values)
        {
            MGameDefines.ItemData item = new MGameDefines.ItemData();
            if (MLDB.Instance.GetItemData(stItem.nItemID, ref item)
                && item.ItemType == 2 && stItem.nItemCount > 0)
            {
                CSNetBase.ItemBase stStrengthenItem = new CSNetBase.ItemBase();
                stStrengthenItem.nItemID = stItem.nItemID;
                stStrengthenItem.nItemCount = stItem.nItemCount;
                rList.Add(stStrengthenItem.nItemID, stStrengthenItem);
            }
        }
        return rList;
    }

    /// <summary>
    /// Same filter as the count method, stopping at the first match.
    /// </summary>
    public bool HasStrengthenItem()
    {
        foreach (CSNetBase.ItemInfo stItem in mDictItemInventory.Values)
        {
            MGameDefines.ItemData item = new MGameDefines.ItemData();
            if (MLDB.Instance.GetItemData(stItem.nItemID, ref item)
                && item.ItemType == 2 && stItem.nItemCount > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same pattern as HasStrengthenItem, for ItemType 8.
    /// </summary>
    public bool HasShieldItem()
    {
        foreach (CSNetBase.ItemInfo stItem in mDictItemInventory.Values)
        {
            MGameDefines.ItemData item = new MGameDefines.ItemData();
            if (MLDB.Instance.GetItemData(stItem.nItemID, ref item)
                && item.ItemType == 8 && stItem.nItemCount > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds serial 1 from the table stats of the rule's first initial card and appends that
    /// serial to the quest formation. Dictionary.Add throws if serial 1 already exists, and each
    /// call appends another formation slot.
    /// </summary>
    public void InitForTutorial()
    {
        // setting card info for tutorial
        CSNetBase.CardInfo card1 = new CSNetBase.CardInfo();
        MGameDefines.CardBase card1Base = MLDB.Instance.GetCardBase(MLDB.Instance.mCardBaseRule.InitCardId1);
        card1.nCardSrl = 1;
        card1.nCardID = card1Base.ID;
        card1.nPersonality = 1u;
        card1.nDef = card1Base.Def;
        card1.nHP = card1Base.HP;
        card1.nMP = card1Base.MP;
        card1.nWis = card1Base.Wis;
        card1.nAgi = card1Base.Agi;
        card1.nAtk = card1Base.Atk;
        mDictCardInventory.Add(1, card1);
        mAccountData.FormationCardSrls.Add(1);
    }

    /// <summary>
    /// Never returns null; an unknown chapter ID yields a new empty chapter object.
    /// </summary>
    public CSNetBase.CardChapterInfo GetCurrentChapter()
    {
        uint nCurrentChapterId = Instance.mGameNodes.nChapterId;
        foreach (CSNetBase.CardChapterInfo chapterInfo in Instance.mCurrentCardDungeon.ChapterList)
        {
            if (chapterInfo.nChapterId == nCurrentChapterId)
                return chapterInfo;
        }
        return new CSNetBase.CardChapterInfo();
    }


    /// <summary>
    /// Returns the node through ref. When the index is past the list it returns false and leaves
    /// nodeInfo as it was.
    /// </summary>
    public bool GetCurGameNode(ref CSNetBase.GameNodeInfo nodeInfo)
    {
        if (mGameNodes.nCurNodeIdx < mGameNodes.NodeList.Count)
        {
            nodeInfo = mGameNodes.NodeList[(int)mGameNodes.nCurNodeIdx];
            return true;
        }
        return false;
    }

    /// <summary>
    /// None when the current node is the last one or the index is already past the end.
    /// </summary>
    public ENetGameNodeType GetNextNodeType()
    {
        if (mGameNodes.nCurNodeIdx + 1 < mGameNodes.NodeList.Count)
        {
            return (ENetGameNodeType)(int)mGameNodes.NodeList[(int)mGameNodes.nCurNodeIdx + 1].nNodeType;
        }
        return ENetGameNodeType.ENetGameNode_None;
    }

    /// <summary>
    /// True only when nCurNodeIdx is 0; no other state is consulted.
    /// </summary>
    public bool IsCurrentChapterFinished()
    {
        return mGameNodes.nCurNodeIdx == 0;
    }

    /// <summary>
    /// Counts the nodes before the current index and divides by the total. Example: 5 nodes with
    /// index 2 give 0.4. An index past the end gives 1.0, and an empty list gives 0.
    /// </summary>
    public float GetPreGameNodeProgress()
    {
        float f = 0;
        for (int i = 0; i < mGameNodes.NodeList.Count; ++i)
        {
            if (i == (int)mGameNodes.nCurNodeIdx)
                break;
            f += 1.0f;
        }

        if (mGameNodes.NodeList.Count > 0)
        {
            return f / mGameNodes.NodeList.Count;
        }

        return 0.0f;
    }

    /// <summary>
    /// Like the pre version but includes the current node, so 5 nodes with index 2 give 0.6.
    /// </summary>
    public float GetPostGameNodeProgress()
    {
        float f = 0;
        for (int i = 0; i < mGameNodes.NodeList.Count; ++i )
        {
            f += 1.0f;
            if (i == (int)mGameNodes.nCurNodeIdx)
                break;
        }

        if (mGameNodes.NodeList.Count > 0)
        {
            return f / mGameNodes.NodeList.Count;
        }

        return 0.0f;
    }

    public int GetNewMailCount()
    {
        return mMailData.lNewMailData.Count;
    }

    /// <summary>
    /// Pending requests plus friends still flagged new.
    /// </summary>
    public int GetNewFriendAlert()
    {
        return mSocialFriendRequest.dataList.Count + GetNewFriendCount();
    }

    public int GetNewFriendReqCount()
    {
        return mSocialFriendRequest.dataList.Count;
    }

    public int GetNewFriendCount()
    {
        int newcount = 0;
        foreach (CSNetBase.FriendData stData in mSocialFriend.dataList)
        {
            if (stData.bNew > 0)
            {
                newcount++;
            }
        }

        return newcount;
    }

    /// <summary>
    /// Clears only the per-friend flags; mAccountBrief.nNewFriendCount is not changed here.
    /// </summary>
    public void ClearFriendNewStatus()
    {
        for (int i = 0; i < mSocialFriend.dataList.Count; ++i )
        {
            mSocialFriend.dataList[i].bNew = 0;
        }
    }

    /// <summary>
    /// Returns a newly built record object, unlike the request, recommend and search lookups, which
    /// return the stored entries themselves. Returns null when the ASN is not a friend.
    /// </summary>
    public CSNetBase.AccountRecordServerData GetAccountRecordDataFriend(uint nASN)
    {
        CSNetBase.AccountRecordServerData rData;
        foreach (CSNetBase.FriendData stData in mSocialFriend.dataList)
        {
            if (nASN == stData.nASN)
            {
                rData = new CSNetBase.AccountRecordServerData();
                rData.nASN = nASN;
                rData.records = stData.records;
                return rData;
            }
        }

        return null;
    }

    public CSNetBase.AccountRecordServerData GetAccountRecordDataFriendRequest(uint nASN)
    {
        foreach (CSNetBase.AccountRecordServerData stData in mSocialFriendRequest.dataList)
        {
            if (nASN == stData.nASN)
            {
                return stData;
            }
        }

        return null;
    }

    public CSNetBase.AccountRecordServerData GetAccountRecordDataFriendRecommend(uint nASN)
    {
        foreach (CSNetBase.AccountRecordServerData stData in mSocialFriendRecommend.dataList)
        {
            if (nASN == stData.nASN)
            {
                return stData;
            }
        }

        return null;
    }

    public CSNetBase.AccountRecordServerData GetAccountRecordDataFriendSearch(uint nASN)
    {
        foreach (CSNetBase.AccountRecordServerData stData in mSocialFriendSearchRet.dataList)
        {
            if (nASN == stData.nASN)
            {
                return stData;
            }
        }

        return null;
    }

    /// <summary>
    /// Scales the honor rank's fraction of the maximum by nRank and truncates. Example: current 3,
    /// max 10 and nRank 50 give 15. Returns 0 once the current ID reaches the maximum.
    /// </summary>
    public int GetNextHonorNeedWin()
    {
        uint nCurHonorId = MLDB.Instance.GetHonorID(mMyRecords.nHonorPoint);
        int maxHonorId = MLDB.Instance.GetMaxHonorID();
        if (maxHonorId > nCurHonorId)
        {
            return (int)(nCurHonorId / (float)maxHonorId * mMyRecords.nRank);
        }
        return 0;
    }

    /// <summary>
    /// Removes only the first recommend entry with the ASN.
    /// </summary>
    public void OnFriendRequestAck(uint nFriendASN)
    {
        for (int i = 0; i < mSocialFriendRecommend.dataList.Count; ++i )
        {
            if (mSocialFriendRecommend.dataList[i].nASN == nFriendASN)
            {
                mSocialFriendRecommend.dataList.RemoveAt(i);
                break;
            }
        }
    }

    // for receiver, request came
    public void OnNewRequestAck(CSNetBase.AccountRecordServerData requestData)
    {
        // Each incoming request also raises the brief's new-friend counter.
        mSocialFriendRequest.dataList.Add(requestData);
        mAccountBrief.nNewFriendCount++;
    }

    /// <summary>
    /// The new friend starts with both bFighted and bNew set to 1 and raises the brief's new-friend
    /// counter.
    /// </summary>
    public void OnNewFriendAck(CSNetBase.AccountRecordServerData requestData)
    {
        CSNetBase.FriendData stData = new CSNetBase.FriendData();
        stData.bFighted = 1;
        stData.bNew = 1;
        stData.nASN = requestData.nASN;
        stData.records = requestData.records;
        mSocialFriend.dataList.Add(stData);
        mAccountBrief.nNewFriendCount++;
    }
    /// <summary>
    /// Moves the request into the friend list as a new FriendData flagged fighted and new, then
    /// removes it from the requests. Nothing happens when the ASN is not among the requests.
    /// </summary>
    public void OnFriendConfirmAck(uint nFriendASN)
    {
        for (int i = 0; i < mSocialFriendRequest.dataList.Count; ++i)
        {
            if (mSocialFriendRequest.dataList[i].nASN == nFriendASN)
            {
                CSNetBase.FriendData stData = new CSNetBase.FriendData();
                stData.bFighted = 1;
                stData.bNew = 1;
                stData.nASN = mSocialFriendRequest.dataList[i].nASN;
                stData.records = mSocialFriendRequest.dataList[i].records;
                mSocialFriend.dataList.Add(stData);
                mSocialFriendRequest.dataList.RemoveAt(i);
                mAccountBrief.nNewFriendCount++;
                break;
            }
        }
    }

    /// <summary>
    /// Lowers the new-friend counter only when a matching request was found and removed.
    /// </summary>
    public void OnFriendReqDelAck(uint nReqASN)
    {
        for (int i = 0; i < mSocialFriendRequest.dataList.Count; ++i)
        {
            if (mSocialFriendRequest.dataList[i].nASN == nReqASN)
            {
                mSocialFriendRequest.dataList.RemoveAt(i);
                mAccountBrief.nNewFriendCount--;
                break;
            }
        }
    }

    /// <summary>
    /// Removes the first friend entry with the ASN; the brief's counter is not touched.
    /// </summary>
    public void OnFriendDeleteAck(uint nFriendASN)
    {
        for (int i = 0; i < mSocialFriend.dataList.Count; ++i)
        {
            if (mSocialFriend.dataList[i].nASN == nFriendASN)
            {
                mSocialFriend.dataList.RemoveAt(i);
                break;
            }
        }
    }

    public void OnFriendFighted(uint nFriendASN)
    {
        for (int i = 0; i < mSocialFriend.dataList.Count; ++i)
        {
            if (mSocialFriend.dataList[i].nASN == nFriendASN)
            {
                mSocialFriend.dataList[i].bFighted = 1;
                break;
            }
        }
    }

    /// <summary>
    /// For each attached serial, copies every matching entry of the mail item list into a new
    /// ItemBase. Serials with no match are skipped, and a serial listed twice yields its items
    /// twice.
    /// </summary>
    public List<CSNetBase.ItemBase> GetMailItemBase(List<long> lAttachItems)
    {
        List<CSNetBase.ItemBase> lItemBase = new List<CSNetBase.ItemBase>();

        foreach (long itemsrl in lAttachItems)
        {
            foreach (CSNetBase.ItemInfo itemInfo in mMailData.ItemList)
            {
                if (itemInfo.nItemSrl == itemsrl)
                {
                    CSNetBase.ItemBase itemBase = new CSNetBase.ItemBase();
                    itemBase.nItemID = itemInfo.nItemID;
                    itemBase.nItemCount = itemInfo.nItemCount;
                    lItemBase.Add(itemBase);
                }
            }
        }

        return lItemBase;
    }

    public uint GetMailCardID(long cardsrl)
    {
        foreach (CSNetBase.CardInfo cardInfo in mMailData.CardList)
        {
            if (cardInfo.nCardSrl == cardsrl)
            {
                return cardInfo.nCardID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Builds an end date at midnight and parses it with the current culture. An item is kept only
    /// while that midnight is not in the past, so an item ending today drops out once the day has
    /// begun. The returned data comes from the MLDB table, not from the mail entry.
    /// </summary>
    public List<MGameDefines.TimeBasedItem> GetMailTimeItemList(List<long> lAttachTimeItems)
    {
        List<MGameDefines.TimeBasedItem> lItemBase = new List<MGameDefines.TimeBasedItem>();

        foreach (long itemsrl in lAttachTimeItems)
        {
            foreach (CSNetBase.TimeBaseItemInfo itemInfo in mMailData.TimebaseItemList)
            {
                if (itemsrl == itemInfo.nItemSrl)
                {
                    string strdate = itemInfo.wEndYear.ToString() + "-" + itemInfo.wEndMonth.ToString() + "-" + itemInfo.wEndDay.ToString() + " 00:00:00";
                    DateTime endDate = DateTime.Parse(strdate);
                    if (endDate >= DateTime.Now)
                    {
                        MGameDefines.TimeBasedItem item = new MGameDefines.TimeBasedItem();
                        if (MLDB.Instance.GetTimeBasedItem(itemInfo.nItemID, ref item))
                        {
                            lItemBase.Add(item);
                        }
                    }
                }
            }
        }

        return lItemBase;
    }

    /// <summary>
    /// Searches new mail before read mail and reports which list matched through bNewMail. When
    /// nothing matches it returns a new empty MailData and leaves bNewMail unchanged.
    /// </summary>
    public CSNetBase.MailData GetMailData(long mailsrl, ref bool bNewMail)
    {
        foreach (CSNetBase.MailData mail in mMailData.lNewMailData)
        {
            if (mail.nMailSrl == mailsrl)
            {
                bNewMail = true;
                return mail;
            }
        }
        foreach (CSNetBase.MailData mail in mMailData.lReadMailData)
        {
            if (mail.nMailSrl == mailsrl)
            {
                bNewMail = false;
                return mail;
            }
        }

        return new CSNetBase.MailData();
    }

    /// <summary>
    /// Moves the mail from the new list to the read list and reports whether it carried money,
    /// cash, experience, cards, items or time-based items. Returns false when the serial is not
    /// among new mail.
    /// </summary>
    public bool OnMailAcceptAck(long nMailSrl)
    {
        bool bHasItem = false;
        for (int i = 0; i < mMailData.lNewMailData.Count; ++i)
        {
            if (mMailData.lNewMailData[i].nMailSrl == nMailSrl)
            {
                if (mMailData.lNewMailData[i].nAttachGMoney > 0 || mMailData.lNewMailData[i].nAttachCash > 0
                    || mMailData.lNewMailData[i].nAttachExp > 0 || mMailData.lNewMailData[i].lAttachCards.Count > 0 
                    || mMailData.lNewMailData[i].lAttachItems.Count > 0 || mMailData.lNewMailData[i].lAttachTimebaseItems.Count > 0)
                {
                    bHasItem = true;
                }
                mMailData.lReadMailData.Add(mMailData.lNewMailData[i]);
                mMailData.lNewMailData.RemoveAt(i);
                break;
            }
        }
        return bHasItem;
    }

    /// <summary>
    /// Searches only the read list, so mail still in the new list is not deleted.
    /// </summary>
    public void OnMailDeleteAck(long nMailSrl)
    {
        for (int i = 0; i < mMailData.lReadMailData.Count; ++i)
        {
            if (mMailData.lReadMailData[i].nMailSrl == nMailSrl)
            {
                mMailData.lReadMailData.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Appends the mail and its attached items and cards to the shared lists that GetMailItemBase
    /// and GetMailCardID search, and raises the brief's new mail counter.
    /// </summary>
    public void OnMailNewCameAck(CSNetBase.MailNewCame mailNewPack)
    {
        mMailData.lNewMailData.Add(mailNewPack.mailData);
        mMailData.ItemList.AddRange(mailNewPack.ItemList);
        mMailData.CardList.AddRange(mailNewPack.CardList);
        mAccountBrief.nNeMailCount++;
    }

    /// <summary>
    /// Price in friend points; 0 when the item is not sold.
    /// </summary>
    public uint GetFriendShopItemPrice(uint nItemId)
    {
        foreach (CSNetBase.FriendPtItem item in mFriendShop.Item)
        {
            if (item.ItemData.nItemID == nItemId)
            {
                return item.nFriendPoint;
            }
        }
        return 0;
    }

    /// <summary>
    /// An index past the enemy list yields an empty NPC card object instead of null.
    /// </summary>
    public CSNetBase.NpcCardInfo GetSeasonBattleEnemyNpcInfo(uint nEnemyIdx)
    {
        if (nEnemyIdx < mSeasonBattleLog.enemyInfo.EnemyCards.Count)
        {
            return mSeasonBattleLog.enemyInfo.EnemyCards[(int)nEnemyIdx];
        }
        return new CSNetBase.NpcCardInfo();
    }

    /// <summary>
    /// Status 1 counts as a win and 2 as a loss, the values written by
    /// UpdateRivalBySeasonBattleLog.
    /// </summary>
    public uint GetSeasonBattleWinCount()
    {
        uint nWinCount = 0;
        foreach (CSNetBase.BattleRival stRival in mMatchSeason.Rivals)
        {
            if (stRival.nBattleStatus == 1)
            {
                nWinCount++;
            }
        }
        return nWinCount;
    }

    public uint GetSeasonBattleLoseCount()
    {
        uint nLoseCount = 0;
        foreach (CSNetBase.BattleRival stRival in mMatchSeason.Rivals)
        {
            if (stRival.nBattleStatus == 2)
            {
                nLoseCount++;
            }
        }
        return nLoseCount;
    }

    /// <summary>
    /// Finds the first rival matching the log's ASN and records 1 if bWon is above 0, else 2.
    /// Nothing changes if the rival is absent.
    /// </summary>
    public void UpdateRivalBySeasonBattleLog()
    {
        int nIdx = -1;
        for(int i = 0; i < mMatchSeason.Rivals.Count; ++i)
        {
            if(mMatchSeason.Rivals[i].nASN == mSeasonBattleLog.nRivalASN)
            {
                nIdx = i;
                break;
            }
        }
        if(nIdx >= 0)
        {
            if (mSeasonBattleLog.bWon > 0)
            {
                mMatchSeason.Rivals[nIdx].nBattleStatus = 1;
            }
            else
            {
                mMatchSeason.Rivals[nIdx].nBattleStatus = 2;
            }
        }
    }

    public string GetSeasonBattleRivalName(uint rivalASN)
    {
        foreach(CSNetBase.BattleRival stRival in mMatchSeason.Rivals)
        {
            if(stRival.nASN == rivalASN)
            {
                return stRival.sName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Null when no shop entry has the ID.
    /// </summary>
    public CSNetBase.CashItemData GetCashItem(uint nShopId)
    {
        foreach (CSNetBase.CashItemData citem in mCashItemShop.Item)
        {
            if (citem.ShopID == nShopId)
            {
                return citem;
            }
        }
        return null;
    }

    public bool IsCashItem(uint itemid)
    {
        foreach (CSNetBase.CashItemData citem in mCashItemShop.Item)
        {
            if (citem.ItemData.nItemID == itemid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the stored list itself, so edits by the caller change the base's formation; an
    /// unknown base yields a new empty list.
    /// </summary>
    public List<long> GetBAFormaiton(long nBaseSrl)
    {
        foreach(CSNetBase.BattleArrayBaseInfo baseInfo in mBattleArrayUserInfo.lBaseInfo)
        {
            if(baseInfo.nSrl == nBaseSrl)
            {
                return baseInfo.lDefFormation;
            }
        }
        return new List<long>();
    }

    /// <summary>
    /// Searches the given user info, so it works for the rival during replay as well as for the
    /// player; an unknown base yields a new empty object.
    /// </summary>
    public CSNetBase.BattleArrayBaseInfo GetBABaseInfo(long nBaseSrl, CSNetBase.BattleArrayUserInfo userinfo)
    {
        foreach(CSNetBase.BattleArrayBaseInfo baseInfo in userinfo.lBaseInfo)
        {
            if(baseInfo.nSrl == nBaseSrl)
            {
                return baseInfo;
            }
        }
        return new CSNetBase.BattleArrayBaseInfo();
    }

    public MGameDefines.CardBase GetBACardBase(long cardSrl)
    {
        if (mDictBACardInventory.ContainsKey(cardSrl))
        {
            CSNetBase.CardInfo invenInfo = mDictBACardInventory[cardSrl];
            return MLDB.Instance.GetCardBase(invenInfo.nCardID);
        }

        return null;
    }

    public CSNetBase.CardInfo GetBACardInfo(long cardSrl)
    {
        if (mDictBACardInventory.ContainsKey(cardSrl))
        {
            return mDictBACardInventory[cardSrl];
        }

        return null;
    }

    public CSNetBase.CardInfo GetBARivalCardInfo(long cardSrl)
    {
        if (mRivalCardBAInven.ContainsKey(cardSrl))
        {
            return mRivalCardBAInven[cardSrl];
        }

        return null;
    }

    /// <summary>
    /// The old formation's cards return from the battle-array inventory to the main one before the
    /// new formation's cards leave it. A card kept in both formations is therefore moved back and
    /// then out again, ending in the battle-array inventory. Dictionary.Add throws if a serial is
    /// already in the destination.
    /// </summary>
    public void OnBABaseFormationUpdate(long nBaseSrl, CSNetBase.CardFormation lDefFormation, CSNetBase.CardFormation lOldDefFormation)
    {
        foreach (CSNetBase.BattleArrayBaseInfo baseInfo in mBattleArrayUserInfo.lBaseInfo)
        {
            if(nBaseSrl == baseInfo.nSrl)
            {
                baseInfo.lDefFormation = lDefFormation.CardSrls;
            }
        }

        foreach(long leaveSrl in lOldDefFormation.CardSrls)
        {
            if(mDictBACardInventory.ContainsKey(leaveSrl))
            {
                mDictCardInventory.Add(leaveSrl, mDictBACardInventory[leaveSrl]);
                mDictBACardInventory.Remove(leaveSrl);
            }
        }

        foreach(long enterSrl in lDefFormation.CardSrls)
        {
            if(mDictCardInventory.ContainsKey(enterSrl))
            {
                mDictBACardInventory.Add(enterSrl, mDictCardInventory[enterSrl]);
                mDictCardInventory.Remove(enterSrl);
            }
        }
    }

    /// <summary>
    /// Updates every base entry with the serial; the values come straight from the server.
    /// </summary>
    public void OnBAGetBaseProperty(long nBaseSrl, uint nReadyProperty, uint nProducing, uint nNextReadyTime)
    {
        foreach (CSNetBase.BattleArrayBaseInfo baseInfo in mBattleArrayUserInfo.lBaseInfo)
        {
            if (nBaseSrl == baseInfo.nSrl)
            {
                baseInfo.nReadyProperty = nReadyProperty;
                baseInfo.nProducing = nProducing;
                baseInfo.nNextReadyTime = nNextReadyTime;
            }
        }
    }

    /// <summary>
    /// Compares the shield seconds left at receipt with the whole seconds elapsed since
    /// mBAUserInfoRecvTime. Example: 600 left with 250 s elapsed gives true. The player's receive
    /// time is used even when userinfo is the rival's.
    /// </summary>
    public bool IsBaseOnShield(long nBaseSrl, CSNetBase.BattleArrayUserInfo userinfo)
    {
        TimeSpan recvTime = DateTime.Now.Subtract(Instance.mBAUserInfoRecvTime);
        float timeFromReceive = (float)recvTime.TotalSeconds;
        foreach (CSNetBase.BattleArrayBaseInfo baseInfo in userinfo.lBaseInfo)
        {
            if (nBaseSrl == baseInfo.nSrl)
            {
                if(baseInfo.nShieldTimeLeft > (uint)timeFromReceive)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Marks every defense log of the base as viewed.
    /// </summary>
    public void OnGetBABaseDefLogs(long nBaseSrl)
    {
        foreach (CSNetBase.BattleArrayBaseInfo baseInfo in mBattleArrayUserInfo.lBaseInfo)
        {
            if (nBaseSrl == baseInfo.nSrl)
            {
                foreach (CSNetBase.BattleArrayDefenseLog defLog in baseInfo.lDefenseLog)
                {
                    defLog.bViewed = 1;
                }
            }
        }
    }

    /// <summary>
    /// Set by RegisterMainC and cleared by CleanActionScene; MainPc returns null until a transform
    /// is registered.
    /// </summary>
    protected UnityEngine.Transform mTransMainC;
    public Transform MainPc
    {
        get { return mTransMainC; }
    }

    public void RegisterMainC(Transform transMainC)
    {
        mTransMainC = transMainC;
    }

    public void CleanActionScene()
    {
        mTransMainC = null;
    }
}
