/*
 * Plain record classes that CSInPacket's Decode methods create and fill; none of them has
 * behavior. The byte layout is set by the order those decoders read, not by the field order here.
 * Each List field starts as an empty list so a decoder can Add straight away. Single nested
 * objects are in some classes pre-built and in others left null until their decoder assigns them.
 * Decoders assign each read value directly, so a field type must stay at least as wide as the
 * value read for the code to compile without casts.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace CSNetBase
{
	/// <summary>
	/// Filled by DecodeServerInfo from a 4-byte id, a string, then four 4-byte values. nServerIP
	/// and nServerPort keep the raw 32-bit numbers with no conversion.
	/// </summary>
	public class ServerInfo
	{
		public uint nServerId;
		public string sServerName;
		public uint nServerType;
		public uint nServerIP;
		public uint nServerPort;
		public uint nUserCnt;
	};


	/// <summary>
	/// Eight unsigned 2-byte parts, sixteen bytes in all; wDayOfWeek sits between wMonth and wDay,
	/// matching the read order.
	/// </summary>
	public class MSystemTime
	{
		public UInt16 wYear;
		public UInt16 wMonth;
		public UInt16 wDayOfWeek;
		public UInt16 wDay;
		public UInt16 wHour;
		public UInt16 wMinute;
		public UInt16 wSecond;
		public UInt16 wMilliseconds;
	};


	/// <summary>
	/// Smallest shared record, id and count in eight bytes; embedded by rewards, shop entries, mail
	/// and VIP data.
	/// </summary>
	public class ItemBase
	{
		public uint nItemID;
		public uint nItemCount;
	};


	/// <summary>
	/// ItemData has no initializer, so a hand-built instance holds null until DecodeFriendPtItem
	/// assigns it.
	/// </summary>
	public class FriendPtItem
	{
		public ItemBase ItemData;
		public uint nFriendPoint;
	};


	public class FriendPtItemList
	{
		public List<FriendPtItem> Item = new List<FriendPtItem>();
	};


	/// <summary>
	/// ItemData is null until DecodeCashItemData sets it; the decoder reads ShopID before it.
	/// </summary>
	public class CashItemData
	{
		public uint ShopID;
		public ItemBase ItemData;
		public uint nNeedCash;
		public uint AddGMoney;
	};


	public class CashItemList
	{
		public List<CashItemData> Item = new List<CashItemData>();
	};


	/// <summary>
	/// ItemData starts null and is set by DecodeDaliyRewardItem after the three amounts.
	/// </summary>
	public class DaliyRewardItem
	{
		public uint Day;
		public uint Cash;
		public uint Gmoney;
		public ItemBase ItemData;
	};


	/// <summary>
	/// ItemData here is a list of ItemBase, unlike the single ItemBase field in DaliyRewardItem.
	/// </summary>
	public class VIPDaliyRewardItem
	{
		public uint Rank;
		public List<ItemBase> ItemData = new List<ItemBase>();
	};


	/// <summary>
	/// Holds two separate lists, normal and VIP; the decoder fills them in that order.
	/// </summary>
	public class DaliyRewardList
	{
		public uint CurrentDay;
		public List<DaliyRewardItem> Item = new List<DaliyRewardItem>();
		public List<VIPDaliyRewardItem> VipItem = new List<VIPDaliyRewardItem>();
	};


	public class InviteData
	{
		public string sMyInviteCode;
		public string sRecvInviteCode;
	};


	/// <summary>
	/// nResult is signed and read with DecodeLONG; nASN is unsigned.
	/// </summary>
	public class FriendBatRet
	{
		public Int32 nResult;
		public uint nASN;
	};


	public class FriendBatRetList
	{
		public List<FriendBatRet> lRet = new List<FriendBatRet>();
	};


	/// <summary>
	/// Same signed result as FriendBatRet, but paired with an 8-byte serial.
	/// </summary>
	public class SRLBatRet
	{
		public Int32 nResult;
		public Int64 nSrl;
	};


	public class SRLBatRetList
	{
		public List<SRLBatRet> lRet = new List<SRLBatRet>();
	};


	/// <summary>
	/// nSequenceKey is a 4-byte number carried as data; this class does not apply it to anything.
	/// </summary>
	public class AuthInfo
	{
		public uint nASN;
		public uint nSequenceKey;
		public string sAccount;
		public string sMyInviteCode;
	};


	/// <summary>
	/// nGMoney and nCash are signed 8-byte values, wider than the 4-byte counts around them. Both
	/// formation lists hold card serials as Int64.
	/// </summary>
	public class AccountInfo
	{
		public uint nASN;
		public string sCharName;
		public uint nExpAll;
		public Int64 nGMoney;
		public Int64 nCash;
		public uint nRank;
		public uint nHealth;
		public float fNextUpdate;
		public uint nTutorialState;
		public uint nAutoOption;
		public string sMyInviteCode;
		public uint nFriendPt;
		public uint nFriendFight;
		public List<Int64> FormationCardSrls = new List<Int64>();
		public List<Int64> PKFormationCardSrls = new List<Int64>();
	};


	/// <summary>
	/// nSkillNeedUpdate is a byte rather than a bool, so the raw value is kept as read.
	/// LearnSkillList holds 4-byte skill ids.
	/// </summary>
	public class CardInfo
	{
		public Int64 nCardSrl;
		public uint nCardID;
		public uint nPersonality;
		public uint nExpAll;
		public uint nHP;
		public uint nAtk;
		public uint nAgi;
		public uint nMP;
		public uint nDef;
		public uint nWis;
		public byte nSkillNeedUpdate;
		public List<uint> LearnSkillList = new List<uint>();
	};


	/// <summary>
	/// The owner number is followed by complete card records, each with its own skill list.
	/// </summary>
	public class CardInventory
	{
		public uint nASN;
		public List<CardInfo> CardList = new List<CardInfo>();
	};


	/// <summary>
	/// Adds an 8-byte serial to the id and count of ItemBase, but it is a separate class, not
	/// derived from ItemBase.
	/// </summary>
	public class ItemInfo
	{
		public Int64 nItemSrl;
		public uint nItemID;
		public uint nItemCount;
	};


	public class ItemInventory
	{
		public uint nASN;
		public List<ItemInfo> ItemList = new List<ItemInfo>();
	};


	/// <summary>
	/// The end date is three unsigned 2-byte parts with no time of day.
	/// </summary>
	public class TimeBaseItemInfo
	{
		public Int64 nItemSrl;
		public uint nItemID;
		public UInt16 wEndYear;
		public UInt16 wEndMonth;
		public UInt16 wEndDay;
	};


	public class TimeBaseItemInventory
	{
		public uint nASN;
		public List<TimeBaseItemInfo> ItemList = new List<TimeBaseItemInfo>();
	};


	/// <summary>
	/// The date parts are signed Int16 here, whereas TimeBaseItemInfo uses UInt16.
	/// </summary>
	public class AccountRecords
	{
		public uint nLv;
		public uint nOverall;
		public uint nLeaderCardID;
		public uint nVipRank;
		public uint nRank;
		public uint nHonorPoint;
		public uint nTotalMatchCnt;
		public uint nTotalWinCnt;
		public uint nTotalLoseCnt;
		public uint nCurFriendCnt;
		public uint nCurCardCnt;
		public string sShortResume;
		public string sCharName;
		public Int16 nLastUpdateYear;
		public Int16 nLastUpdateMonth;
		public Int16 nLastUpdateDay;
	};


	public class IDList
	{
		public List<uint> IDs = new List<uint>();
	};


	public class SRLList
	{
		public List<Int64> Srl = new List<Int64>();
	};


	/// <summary>
	/// records is pre-built, but DecodeAccountRecordServerData replaces it with a freshly decoded
	/// object.
	/// </summary>
	public class AccountRecordServerData
	{
		public uint nASN;
		public AccountRecords records = new AccountRecords();
	};


	public class AccountRecordAckData
	{
		public List<AccountRecordServerData> dataList = new List<AccountRecordServerData>();
	};


	/// <summary>
	/// bFighted and bNew are one-byte flags kept as raw bytes.
	/// </summary>
	public class FriendData
	{
		public uint nASN;
		public byte bFighted;
		public byte bNew;
		public AccountRecords records = new AccountRecords();
	};


	public class FriendDataPack
	{
		public List<FriendData> dataList = new List<FriendData>();
	};


	/// <summary>
	/// Attachments are held only as lists of 8-byte serials; the creation date uses signed 2-byte
	/// parts.
	/// </summary>
	public class MailData
	{
		public Int64 nMailSrl;
		public uint nSenderASN;
		public string sSenderName;
		public string sMailTitle;
		public string sMailContent;
		public Int16 nCreateYear;
		public Int16 nCreateMonth;
		public Int16 nCreateDay;
		public Int64 nAttachGMoney;
		public uint nAttachExp;
		public uint nAttachCash;
		public List<Int64> lAttachItems = new List<Int64>();
		public List<Int64> lAttachCards = new List<Int64>();
		public List<Int64> lAttachTimebaseItems = new List<Int64>();
	};


	/// <summary>
	/// lAttachItems holds full ItemBase records, while cards and time-based items stay 8-byte
	/// serials.
	/// </summary>
	public class SendMailData
	{
		public string sMailTitle;
		public string sMailContent;
		public Int64 nAttachGMoney;
		public List<ItemBase> lAttachItems = new List<ItemBase>();
		public List<Int64> lAttachCards = new List<Int64>();
		public List<Int64> lAttachTimebaseItems = new List<Int64>();
	};


	public class AcquireCard
	{
		public List<uint> CardList = new List<uint>();
	};


	/// <summary>
	/// Cards holds 4-byte card ids, not serials; DropList holds id-and-count records.
	/// </summary>
	public class GameNodeReward
	{
		public uint GMoney;
		public uint Cash;
		public uint Exp;
		public List<ItemBase> DropList = new List<ItemBase>();
		public List<uint> Cards = new List<uint>();
	};


	/// <summary>
	/// Earned is a one-byte flag kept as read.
	/// </summary>
	public class ItemEarnStatus
	{
		public uint ItemId;
		public byte Earned;
	};


	/// <summary>
	/// stStart and stEnd have no initializer and stay null until DecodeCardDungeonInfo sets them.
	/// </summary>
	public class CardDungeonInfo
	{
		public uint nDungeonId;
		public uint nDungeonType;
		public string sDungeonName;
		public uint nDifficulty;
		public float fProgress;
		public float fItemProgress;
		public List<ItemEarnStatus> CardStatus = new List<ItemEarnStatus>();
		public MSystemTime stStart;
		public MSystemTime stEnd;
	};


	/// <summary>
	/// PosX and PosY are floats read straight from the packet; the icon fields are plain strings.
	/// </summary>
	public class CardMapInfo
	{
		public uint nMapId;
		public string sMapName;
		public uint nMapStatus;
		public float PosX;
		public float PosY;
		public string MapIconGroup;
		public string MapIconElement;
		public uint EnterLv;
		public List<CardDungeonInfo> DungeonList = new List<CardDungeonInfo>();
	};


	public class UserMapInfo
	{
		public List<CardMapInfo> MapList = new List<CardMapInfo>();
	};


	/// <summary>
	/// reward starts null and is set by DecodeCardChapterInfo; ItemStatus starts empty.
	/// </summary>
	public class CardChapterInfo
	{
		public uint nChapterId;
		public string sBGGroup;
		public string sBGElement;
		public string sChapterName;
		public uint nCash;
		public uint nEnergy;
		public float fProgress;
		public GameNodeReward reward;
		public List<ItemEarnStatus> ItemStatus = new List<ItemEarnStatus>();
	};


	public class CardDungeonChapterInfo
	{
		public uint nMapId;
		public uint nDungeonId;
		public string sMapName;
		public string sDungeonName;
		public List<CardChapterInfo> ChapterList = new List<CardChapterInfo>();
	};


	public class NpcCardInfo
	{
		public uint CardId;
		public uint CardLv;
		public uint Atk;
		public uint Def;
		public uint Agi;
		public uint Wis;
	};


	/// <summary>
	/// EnemyCards starts empty; DecodeEnemyInfo adds one entry per count read.
	/// </summary>
	public class EnemyInfo
	{
		public uint Overall;
		public uint HP;
		public uint Atk;
		public uint Def;
		public List<NpcCardInfo> EnemyCards = new List<NpcCardInfo>();
	};


	/// <summary>
	/// HP and MP values are unsigned 2-byte. enemyInfo and Drop are pre-built but replaced by the
	/// decoder.
	/// </summary>
	public class BattleNodeInfo
	{
		public uint nEnemyLeaderID;
		public UInt16 nHP;
		public UInt16 nHPMax;
		public UInt16 nMP;
		public UInt16 nMPMax;
		public uint nTimeLeft;
		public byte bSkip;
		public byte bBossType;
		public byte bInvite;
		public EnemyInfo enemyInfo = new EnemyInfo();
		public GameNodeReward Drop = new GameNodeReward();
	};


	public class GameNodeInfo
	{
		public uint nNodeID;
		public uint nNodeType;
		public List<BattleNodeInfo> lBattleData = new List<BattleNodeInfo>();
	};


	public class GameNodeList
	{
		public uint nMapId;
		public uint nDungeonId;
		public uint nChapterId;
		public uint nCurNodeIdx;
		public List<GameNodeInfo> NodeList = new List<GameNodeInfo>();
	};


	/// <summary>
	/// CardSrl is an 8-byte serial; the other sixteen fields are unsigned 4-byte values.
	/// </summary>
	public class MyCardAction
	{
		public Int64 CardSrl;
		public uint AddBuff;
		public uint AddDebuff;
		public uint DamageType;
		public uint UseSkill;
		public uint MaxHP;
		public uint HP;
		public uint HPRecover;
		public uint HPDamage;
		public uint MaxMP;
		public uint MP;
		public uint MPRecover;
		public uint MPUsed;
		public uint CurAtk;
		public uint CurDef;
		public uint CurAgi;
		public uint CurWis;
	};


	/// <summary>
	/// ID and Idx take the place of MyCardAction's serial; the remaining fields are the same.
	/// </summary>
	public class EnemyCardAction
	{
		public uint ID;
		public uint Idx;
		public uint AddBuff;
		public uint AddDebuff;
		public uint DamageType;
		public uint UseSkill;
		public uint MaxHP;
		public uint HP;
		public uint HPRecover;
		public uint HPDamage;
		public uint MaxMP;
		public uint MP;
		public uint MPRecover;
		public uint MPUsed;
		public uint CurAtk;
		public uint CurDef;
		public uint CurAgi;
		public uint CurWis;
	};


	/// <summary>
	/// Both halves are pre-built and then replaced by DecodeBattleRound.
	/// </summary>
	public class BattleRound
	{
		public MyCardAction MyCard = new MyCardAction();
		public EnemyCardAction EnemyCard = new EnemyCardAction();
	};


	/// <summary>
	/// bWon is a one-byte flag. enemyInfo is pre-built and replaced on decode.
	/// </summary>
	public class CardBattleLog
	{
		public byte bWon;
		public uint ReviveMoney;
		public uint UseEnergy;
		public EnemyInfo enemyInfo = new EnemyInfo();
		public List<BattleRound> BattleRounds = new List<BattleRound>();
	};


	/// <summary>
	/// The three nested objects are pre-built, and DecodeGameNodeDetail replaces each one.
	/// </summary>
	public class GameNodeDetail
	{
		public uint nChapterId;
		public uint nCurNodeIdx;
		public Int64 nRandomBossNodeSrl;
		public byte bInviteFriend;
		public byte bRespawn;
		public GameNodeReward nodeReward = new GameNodeReward();
		public CardBattleLog BattleLog = new CardBattleLog();
		public AccountRecordAckData RecommendFriend = new AccountRecordAckData();
	};


	public class CardFormation
	{
		public List<Int64> CardSrls = new List<Int64>();
	};


	public class CardEnhanceProcess
	{
		public Int64 BaseCardSrl;
		public List<Int64> MaterialCardSrls = new List<Int64>();
	};


	/// <summary>
	/// CardUpgraded is pre-built and replaced by a decoded CardInfo.
	/// </summary>
	public class CardUpgradeResult
	{
		public Int64 BaseCard;
		public Int64 BaseCardMat;
		public CardInfo CardUpgraded = new CardInfo();
		public List<ItemInfo> UsedItems = new List<ItemInfo>();
	};


	/// <summary>
	/// Five independent lists; the mail lists hold full MailData records.
	/// </summary>
	public class MailPack
	{
		public List<MailData> lNewMailData = new List<MailData>();
		public List<MailData> lReadMailData = new List<MailData>();
		public List<CardInfo> CardList = new List<CardInfo>();
		public List<ItemInfo> ItemList = new List<ItemInfo>();
		public List<TimeBaseItemInfo> TimebaseItemList = new List<TimeBaseItemInfo>();
	};


	public class MailNewCame
	{
		public MailData mailData = new MailData();
		public List<CardInfo> CardList = new List<CardInfo>();
		public List<ItemInfo> ItemList = new List<ItemInfo>();
		public List<TimeBaseItemInfo> TimebaseItemList = new List<TimeBaseItemInfo>();
	};


	/// <summary>
	/// All twelve fields are 4 bytes; fCurChain is the only float.
	/// </summary>
	public class BattleSeasonRecord
	{
		public uint nASN;
		public uint nSeasonSrl;
		public uint nSeasonGroup;
		public uint nSeasonScore;
		public uint nSeasonRank;
		public uint nSeasonMatchCount;
		public uint nSeasonWinCount;
		public uint nSeasonLoseCount;
		public uint nConsecutiveWon;
		public float fCurChain;
		public uint nChainLeftTimeInSec;
		public uint nRecentRating;
	};


	public class MatchSeasonReward
	{
		public uint RankStart;
		public uint RankEnd;
		public uint RewardCash;
		public List<uint> RewardCard = new List<uint>();
		public List<ItemBase> RewardItem = new List<ItemBase>();
	};


	public class MatchSeasonGroup
	{
		public uint nSeasonGroup;
		public string sGroupName;
		public uint nMinLv;
		public uint nMaxLv;
		public List<MatchSeasonReward> lRewardInfo = new List<MatchSeasonReward>();
	};


	/// <summary>
	/// The month and day fields are signed Int16, with no year field.
	/// </summary>
	public class MatchSeason
	{
		public uint nSeasonSrl;
		public string sSeasonName;
		public Int16 nStartMonth;
		public Int16 nStartDay;
		public Int16 nEndMonth;
		public Int16 nEndDay;
		public uint nLeftTimeInSec;
		public List<MatchSeasonGroup> Groups = new List<MatchSeasonGroup>();
	};


	public class BattleRival
	{
		public uint nASN;
		public uint nBattleStatus;
		public string sName;
		public uint nLeaderCardID;
		public uint nOverall;
		public uint nSeasonRank;
	};


	/// <summary>
	/// record is pre-built and replaced by DecodeBattleSeasonContext.
	/// </summary>
	public class BattleSeasonContext
	{
		public BattleSeasonRecord record = new BattleSeasonRecord();
		public List<BattleRival> Rivals = new List<BattleRival>();
	};


	/// <summary>
	/// rewardItem and record are pre-built and replaced on decode.
	/// </summary>
	public class BattleSeasonReward
	{
		public uint earnScore;
		public uint consecutiveBonus;
		public uint winCnt;
		public uint loseCnt;
		public uint nRating;
		public uint nNextRating;
		public uint rewardGMoney;
		public ItemBase rewardItem = new ItemBase();
		public BattleSeasonRecord record = new BattleSeasonRecord();
	};


	public class SeasonBattleLog
	{
		public uint nRivalASN;
		public byte bWon;
		public EnemyInfo enemyInfo = new EnemyInfo();
		public List<BattleRound> BattleRounds = new List<BattleRound>();
	};


	public class CurrentMapBrief
	{
		public string sMapName;
		public string sDungeonName;
		public string sChapterName;
		public float fProgress;
	};


	public class EventBrief
	{
		public uint nMapId;
		public uint nReplaceCardId;
	};


	/// <summary>
	/// The four trailing counters are decoded after both lists.
	/// </summary>
	public class AccountBrief
	{
		public uint nNeMailCount;
		public uint nNewFriendCount;
		public Int64 nRandomBossNodeSrl;
		public List<CurrentMapBrief> MapBrief = new List<CurrentMapBrief>();
		public List<EventBrief> ActionMapEvent = new List<EventBrief>();
		public uint PendingBADefCnt;
		public uint DaliyQuestCnt;
		public uint ReChargeBonusCnt;
		public uint AccomplishmentCnt;
	};


	public class WinCardNpcInfo
	{
		public uint nNpcId;
		public uint nDropCardId;
	};


	public class WinCardContext
	{
		public uint nMapId;
		public List<WinCardNpcInfo> npcInfoList = new List<WinCardNpcInfo>();
	};


	public class CardCollectStatus
	{
		public uint nCardId;
		public byte bCollected;
	};


	public class CardCollection
	{
		public uint nMapId;
		public List<CardCollectStatus> CollectStatus = new List<CardCollectStatus>();
	};


	public class BattleArrayDefenseLog
	{
		public Int64 nSrl;
		public byte bViewed;
	};


	/// <summary>
	/// bNew is a byte flag; lDefFormation holds 8-byte serials; PosX and PosY are floats.
	/// </summary>
	public class BattleArrayBaseInfo
	{
		public Int64 nSrl;
		public byte bNew;
		public uint BaseType;
		public string IconGroup;
		public string IconElement;
		public float PosX;
		public float PosY;
		public uint nOpenLv;
		public uint PropertyType;
		public uint nReadyProperty;
		public uint nProducing;
		public uint nNextReadyTime;
		public uint nShieldTimeLeft;
		public List<Int64> lDefFormation = new List<Int64>();
		public List<BattleArrayDefenseLog> lDefenseLog = new List<BattleArrayDefenseLog>();
	};


	public class BattleArrayUserInfo
	{
		public uint nASN;
		public string UserName;
		public uint nScore;
		public uint nTotalWin;
		public uint nTotalLose;
		public List<BattleArrayBaseInfo> lBaseInfo = new List<BattleArrayBaseInfo>();
	};


	public class BattleArrayUserBrief
	{
		public uint nASN;
		public string UserName;
		public uint nScore;
		public uint nTotalWin;
		public uint nTotalLose;
		public uint nLeaderID;
	};


	/// <summary>
	/// The four deltas are signed Int32, so decreases are represented directly.
	/// </summary>
	public class BattleArrayBattleLog
	{
		public Int64 nBaseSrl;
		public Int64 nLogSrl;
		public Int32 nDeltaScore;
		public Int32 nAddGMoney;
		public Int32 nAddCash;
		public Int32 nRivalDeltaScore;
		public CardBattleLog BattleLog = new CardBattleLog();
	};


	/// <summary>
	/// bRevenged and bWon are one-byte flags.
	/// </summary>
	public class BattleArrayBattleLogBrief
	{
		public Int64 nLogSrl;
		public uint nASN;
		public string sCharName;
		public uint nLeadCardId;
		public byte bRevenged;
		public byte bWon;
		public uint nTakenGMoney;
		public uint nTakenCash;
		public uint nTimePast;
	};


	public class BattleArrayBattleLogBriefList
	{
		public Int64 nBaseSrl;
		public List<BattleArrayBattleLogBrief> lBriefs = new List<BattleArrayBattleLogBrief>();
	};


	public class BattleArrayReplayData
	{
		public string sAtkName;
		public string sDefName;
		public uint BaseType;
		public string IconGroup;
		public string IconElement;
		public List<Int64> atkFormationSrl = new List<Int64>();
	};


	public class BattleArrayRankList
	{
		public uint nScore;
		public List<BattleArrayUserBrief> lRanks = new List<BattleArrayUserBrief>();
	};


	public class VIPGiftPackInfo
	{
		public uint Rank;
		public uint Price;
		public uint GMoney;
		public List<ItemBase> lItems = new List<ItemBase>();
	};


	public class VIPRightInfo
	{
		public uint MaxPK;
		public uint MaxAction;
	};


	public class VIPRankInfo
	{
		public uint Rank;
		public uint RechargeAmount;
		public List<ItemBase> lDaliyRewards = new List<ItemBase>();
		public List<VIPRightInfo> lRights = new List<VIPRightInfo>();
		public List<VIPGiftPackInfo> lGiftPacks = new List<VIPGiftPackInfo>();
	};


	public class VIPContent
	{
		public uint nCurAccRecharge;
		public List<VIPRankInfo> lRanks = new List<VIPRankInfo>();
	};


	/// <summary>
	/// Price and Cash are unsigned 4-byte values; the four text fields follow them on the wire.
	/// </summary>
	public class CashCouponItem
	{
		public uint CouponID;
		public uint Price;
		public uint Cash;
		public string IconGroup;
		public string IconElement;
		public string ExtraDesc;
		public string Note;
	};


	public class CashCouponList
	{
		public List<CashCouponItem> lItems = new List<CashCouponItem>();
	};


	public class ActionMapInfo
	{
		public uint nMapId;
		public uint nCollectRate;
	};


	public class ActionMapList
	{
		public List<ActionMapInfo> lInfos = new List<ActionMapInfo>();
	};


	/// <summary>
	/// bBAAttacked is a one-byte flag read between the ranks and sBAAtker.
	/// </summary>
	public class GameStartNoti
	{
		public string curSeasonName;
		public uint nSeasonOldRank;
		public uint nSeasonCurrentRank;
		public byte bBAAttacked;
		public string sBAAtker;
	};


	public class DaliyQuestInfo
	{
		public uint QuestType;
		public uint CurCount;
		public uint MaxCount;
		public byte bTaken;
		public string QuestDesc;
	};


	public class RechargeBonusInfo
	{
		public uint ID;
		public uint Count;
		public string QuestDesc;
	};


	public class DaliyEventInfo
	{
		public List<DaliyQuestInfo> lDaliyQuest = new List<DaliyQuestInfo>();
		public List<RechargeBonusInfo> lRecharge = new List<RechargeBonusInfo>();
	};


	public class AccomplishmentInfo
	{
		public uint ID;
		public uint CurCount;
		public uint MaxCount;
		public byte bTaken;
		public string Desc;
	};


	public class AccomplishmentPack
	{
		public List<AccomplishmentInfo> lAccomplishment = new List<AccomplishmentInfo>();
	};


	/// <summary>
	/// Every field is a string.
	/// </summary>
	public class UserInfo360
	{
		public string access_taken;
		public string id;
		public string name;
		public string avatar;
		public string sex;
		public string area;
		public string nick;
	};


	/// <summary>
	/// amount is Int32 and app_order_id Int64; all other fields are strings.
	/// </summary>
	public class RechargeInfo360
	{
		public string app_key;
		public string product_id;
		public Int32 amount;
		public string app_uid;
		public string app_ext1;
		public string app_ext2;
		public string user_id;
		public string order_id;
		public string gateway_flag;
		public string sign_type;
		public Int64 app_order_id;
		public string sign_return;
	};


	public class UserInfoUC
	{
		public string ucid;
		public string nickName;
	};


	/// <summary>
	/// amount is kept as a string here, unlike the Int32 amount in RechargeInfo360.
	/// </summary>
	public class RechargeInfoUC
	{
		public string orderId;
		public string gameId;
		public string serverId;
		public string ucid;
		public string payWay;
		public string amount;
		public string orderStatus;
		public string order_id;
		public string gameOrderId;
	};


	/// <summary>
	/// All four fields are strings, amount included.
	/// </summary>
	public class RechargeInfoWi
	{
		public string mchNo;
		public string phone;
		public string amount;
		public string order_id;
	};
};
