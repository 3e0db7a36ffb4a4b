/// <summary>
/// Several names share the value 0 as aliases for success, so converting 0 back to a name may give
/// any of them. Every other value is unique, and a new code must not reuse one already taken.
/// </summary>
public enum ENetAckResult
{
	ENetAck_Successed = 0,
	ENetAckOk = 0,
	ENetAckResult_OK = 0,
	ENET_RESULT_SUCCESS = 0,
	NoError = 0,
	Success = 0,
	Result_Success = 0,
	ENetAck_CashNotEnough = 1,
	ENetAck_GiftPack_InvalidCode = 2,
	ENetAck_GiftPack_InvalidLevel = 3,
	ENetAck_ItemNotEnough = 3101,
	ENetAck_HealthFull = 3102,
	ENetAck_NotCompleted = 3103,
	ENetAck_InvalidRequest = 3104,
	ENetAck_AccountExists = 9001,
	ENetAck_AccountBound = 9002,
	ENetAck_AccountAddingFriendPt = 4,
	ENetAck_InSufficientFriendPt = 5,
	ENetAckNextDungeon = 6,
	ENetAckGameNodeReachEnd = 7,
	ENetAckGameNodeReachFinal = 8,
	ENetAckRandomBossWin = 9,
	ENetAckEnergyShort = 10,
	ENetAckGMoneyShort = 11,
	ENetErrorInventory_Card_NotEnoughGMoney = 12,
	Result_ActionMap_TimeOver = 13,
	ENetAck_ActionMapNoItem = 14,
	ENetAck_ActionMapNoSeniorItem = 15,
	ENetAck_SeasonNoEnterItem = 16,
	ENetAck_BattleArray_NoMoneyFind = 17,
	ENetAck_BattleArray_OnShield = 18,
	ENetAck_ActionMapRefused = 19,
	ENetAck_BattleArrayRefused = 20,
	ENetAck_QuestRefused = 100,
	ENetAck_DuplicatedLogin = 1001,
	ENetAck_AccountNotFound = 1002,
	ENetAck_WrongPassword = 1003,
	ENetAck_NoCharacter = 1004,
	ENetAck_CharNameUsed = 1005,
	ENetAck_InvalidCharName = 1006,
	ENetAck_InvalidInviteCode = 1007,
	ENetAck_CharacterExists = 1008,
	ENetAck_InvalidTutorialNode = 1009,
	ENetAck_RechargeRefused = 3001,
	ENetAck_VipRankTooLow = 3002,
	ENetAck_NoSuchCashItem = 3003,
	ENetAck_CardOp_InvalidCard = 5001,
	ENetAck_CardOp_EmptyFormation = 5002,
	ENetAck_CardOp_NoEnoughLeadership = 5003,
	ENetAck_CardOp_LvFull = 5004,
	ENetAck_CardOp_CannotUpgrade = 5005,
	ENetAck_CardOp_NoItem = 5006,
	ENetAck_FriendRequested = 7001,
	ENetAck_SeasonCantEnterGroup = 8001,
}

/// <summary>
/// Each step is its own bit so that steps can be combined into one mask. Pairs that share a bit
/// (0x2, 0x40, 0x200) are aliases, so a new step needs a bit no member uses yet.
/// </summary>
public enum ENetTutorialStep
{
	ENetTutorial_QuestMap = 0x1,
	ENetTutorial_FirstActionStarted = 0x2,
	ENetTutorial_FirstActionStart = 0x2,
	ENetTutorial_FirstActionEnded = 0x4,
	ENetTutorial_FirstFormation = 0x8,
	ENetTutorial_FirstCardEnhanceStarted = 0x10,
	ENetTutorial_FirstCardEnhanceEnded = 0x20,
	ENetTutorial_FirstCardStrengthenStarted = 0x40,
	ENetTutorial_FirstCardStrengthen = 0x40,
	ENetTutorial_FirstCardStrengthenEnd = 0x80,
	ENetTutorial_FirstHealthRecover = 0x100,
	ENetTutorial_FirstRecvPKEnterItemStart = 0x200,
	ENetTutorial_FirstRecvPK = 0x200,
	ENetTutorial_FirstRecvPKEnterItemEnd = 0x400,
	ENetTutorial_FirstPKFormationStart = 0x800,
	ENetTutorial_FirstPKFormationEnd = 0x1000,
	ENetTutorial_FirstEnterPK = 0x4000,
	ENetTutorial_FirstEnterBA = 0x8000,
	ENetTutorial_FirstBAGetProp = 0x10000,
	ENetTutorial_FirstBAFormation = 0x20000,
	ENetTutorial_FirstBAAttack = 0x40000,
}

/// <summary>
/// Single-bit options that share one mask. The revive handler tests a bit and then toggles it, so
/// each option must stay exactly one bit.
/// </summary>
public enum ENetAutoOption
{
	ENetAuto_Fight = 0x1,
	ENetAuto_FightAgain = 0x2,
	ENetAuto_TalkWalk = 0x4,
	ENetAuto_AddFriend = 0x8,
	ENetAuto_Recover = 0x10,
	ENetAuto_SkipRandomBoss = 0x20,
	ENetAuto_SoundSetting = 0x40,
	ENetAuto_BackSoundSetting = 0x80,
	ENetAuto_VibrateSetting = 0x100,
	ENetAuto_Push_Health = 0x200,
	ENetAuto_Push_Social = 0x400,
	ENetAuto_Push_Boss = 0x800,
}

/// <summary>
/// The values are implicit and run from 0 to 8. Inserting a member shifts every member after it.
/// </summary>
public enum ENetGameNodeType
{
	ENetGameNode_None = 0,
	ENetGameNode_Talk,
	ENetGameNode_Walk,
	ENetGameNode_Battle,
	ENetGameNode_Item,
	ENetGameNode_ItemObtain,
	ENetGameNode_FriendRcmd,
	ENetGameNode_UI,
	ENetGameNode_RndBoss,
}

public enum ENetMapStatus
{
	ENetMap_Not_Open = 0,
	ENetMap_Current,
	ENetMap_Next,
}

/// <summary>
/// These values are tied to ENetMapStatus: Current is 1 and Can_Attack is 2. ENetMap_Not_Open has
/// no counterpart here.
/// </summary>
public enum ENetCardDungeonStatus
{
	ENetCardDungeon_Current = ENetMapStatus.ENetMap_Current,
	ENetCardDungeon_Can_Attack = ENetMapStatus.ENetMap_Next,
}

public enum ENetDamageType
{
	/// <summary>
	/// Numbering starts at 1, so 0 matches no member.
	/// </summary>
	ENetDamage_HP = 1,
	ENetDamage_Damage,
	ENetDamage_HPS,
	ENetDamage_Slip,
	ENetDamage_MP,
	ENetDamage_MPSlip,
	ENetDamage_MPSELF,
	ENetDamage_Block,
	ENetDamage_Critical,
	ENetDamage_Reflect,
	ENetDamage_AllKill,
}

public enum ENetBuffType
{
	ENetBuffUnion = 1,
	ENetBuffAddPoint,
	ENetBuffAddFactor,
	ENetRelease,
}

/// <summary>
/// The ids are sparse and fixed, so each member needs an explicit value.
/// </summary>
public enum ENetItem
{
	ENetItem_Gold = 1,
	ENetItem_Diamond = 2,
	ENetItem_HealthAdd = 11,
	Senior_Dungeon_Challenge_Tickets = 10001,
}

public enum ENetBAType
{
	ENetBAType_ShenWu = 1,
	ENetBAType_AnDi,
	ENetBAType_MingAn,
	ENetBAType_SuiXin,
	ENetBAType_KuangBao,
}

public enum EBAPropertyType
{
	BAPropertyType_Cash = 1,
}

public enum ENetInventoryType
{
	ENetInventory_Card = 1,
}
