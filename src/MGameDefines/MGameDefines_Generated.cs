/*
 * Game data definitions: structs of public fields and enums, many with explicit values. Some enums
 * take their numbers from others, EBuffType from ENetBuffType and ECardSkillType from MESkillType,
 * so paired members stay equal under a cast.
 */
using System;
using UnityEngine;

namespace MGameDefines
{
	/// <summary>
	/// All counters are uint: they cannot hold negatives, and subtracting past zero wraps around in
	/// an unchecked context.
	/// </summary>
	public struct ActionFightStatics
	{
		public uint RemainHP;
		public uint TotalTime;
		public uint KillCount;
		public uint WaveCount;
		public uint ResistCount;
		public uint AverageDamage;
		public uint CriticalCount;
		public uint SkillCount;
		public uint MaxDamage;
		public uint TotalDamage;
		public uint TotalExp;
		public uint TotalGMoney;
	}

	public enum MBaseConst
	{
		/// <summary>
		/// Enum members are not ints, so reading this length needs a cast:
		/// (int)MBaseConst.ShortResumeLen gives 25.
		/// </summary>
		ShortResumeLen = 25,
	}

	public enum MBaseScreen
	{
		/// <summary>
		/// 960 by 480 is a 2:1 width-to-height ratio.
		/// </summary>
		Width = 960,
		Height = 480,
	}

	/// <summary>
	/// The per-rank, per-skill, per-personality and per-cost values are separate numbered fields
	/// rather than arrays, so code that picks one by index must map the index to a field name
	/// itself.
	/// </summary>
	public struct CardBaseRule
	{
		public uint InitCardId1;
		public uint InitCardId2;
		public uint Rank1MaxLv;
		public uint Rank2MaxLv;
		public uint Rank3MaxLv;
		public uint Rank4MaxLv;
		public uint Rank5MaxLv;
		public uint Skill1Lv;
		public uint Skill2Lv;
		public uint Skill3Lv;
		public uint Skill4Lv;
		public uint Personality1Rate;
		public uint Personality2Rate;
		public uint Personality3Rate;
		public uint Personality4Rate;
		public uint Personality5Rate;
		public uint Personality6Rate;
		public uint Personality7Rate;
		public uint Personality8Rate;
		public uint UpgradeCost1;
		public uint UpgradeCost2;
		public uint UpgradeCost3;
		public uint UpgradeCost4;
		public uint MaxCardCount;
	}

	/// <summary>
	/// None is 0, so a zero-initialized border field reads as None.
	/// </summary>
	public enum MECardBorder
	{
		ECardBorder_None,
		ECardBorder_Black,
		ECardBorder_Silver,
		ECardBorder_Gold,
	}

	public struct CardBuff
	{
		public uint BuffID;
		public string BuffDesc;
		public uint BuffType;
		public float OnRate;
		public float AtkRate;
		public float AgiRate;
		public float WisRate;
		public float DefRate;
		public float CriticalRate;
		public float HPCutRate;
		public float StartHPRate;
		public string BuffEffect;

		/// <summary>
		/// BuffType is a uint, so comparing it with these members needs a cast such as
		/// (uint)EBuffType.EBUFFTYPE_SWAP.
		/// </summary>
		public enum EBuffType
		{
			EBUFFTYPE_UNION = (int)ENetBuffType.ENetBuffUnion,
			EBUFFTYPE_ADDHP = (int)ENetBuffType.ENetBuffAddPoint,
			EBUFFTYPE_ADDHP_PERCENTAGE = (int)ENetBuffType.ENetBuffAddFactor,
			EBUFFTYPE_SWAP = (int)ENetBuffType.ENetRelease,
		}
	}

	public struct CardFormationOverall
	{
		public uint Overall;
		public uint HP;
		public uint MP;
		public uint Atk;
		public uint Def;
		public uint MaxLeadership;
		public uint Leadership;
		public uint Wis;
		public uint Agi;
	}

	public struct CardGrowth
	{
		public uint GrownType;
		public uint Lv;
		public uint ExpAll;
		public float Modifier;
	}

	public enum MECardGrownType
	{
		EGrownType_None,
		EGrownType_Normal,
		EGrownType_Slow,
		EGrownType_VerySlow,
	}

	public struct CardPersonality
	{
		public uint Type;
		public string Name;
		public float HP;
		public float MP;
		public float Attack;
		public float Defense;
		public float Agility;
		public float Wisdom;
	}

	public struct CardSkill
	{
		public uint SkillID;
		public string SkillName;
		public string SkillDesc;
		public uint SkillType;       // 1 Attack 2 Buff ...
		public uint NeedMP;
		public float PysicAtkRate;
		public MECardElement Element;
		public float ElementAtkRate;
		public uint BuffID;
		public float HPRecoverRate;
		public string attackEffect;
		public string attackEffectR;
		public string dodgeEffect;
		public string dodgeEffectR;
		public string spellEffect;

		public enum ECardSkillType
		{
			/// <summary>
			/// Takes the value of MESkillType.ESkillType_Buff, which is 2, so a skill type of 2
			/// matches Spell.
			/// </summary>
			ECardSkillType_Spell = (int)MESkillType.ESkillType_Buff,
		}
	}

	/// <summary>
	/// Implicit values: None 0, Gold 1, Wood 2, Water 3, Fire 4, Earth 5.
	/// </summary>
	public enum MECardElement
	{
		ECardElement_None,
		ECardElement_Gold,
		ECardElement_Wood,
		ECardElement_Water,
		ECardElement_Fire,
		ECardElement_Earth,
	}

	/// <summary>
	/// Implicit values: None 0, Active 1, Buff 2, Debuff 3.
	/// </summary>
	public enum MESkillType
	{
		ESkillType_None,
		ESkillType_Active,
		ESkillType_Buff,        // BUFF
		ESkillType_Debuff,
	}

	public struct HonorRank
	{
		public uint HonorID;
		public string HonorName;
		public uint HonorPoint;
	}

	/// <summary>
	/// ChaseToward, WalkToward and StartAttack return bool; the rest return nothing.
	/// </summary>
	public interface IAICmdLister
	{
		bool ChaseToward(Vector3 dir);
		bool WalkToward(Vector3 dir);
		bool StartAttack(Vector3 dir);
		void StopAttack();
		void AdjustAttackDir(Vector3 dir);
		void AIStopMove(Vector3 dir);
		void OnAIIdle();
	}

	public struct InviteReward
	{
		public uint RewardFlag;
		public uint InviteeMinLv;
		public uint InviteeCnt;
		public uint InviteeRewardCard;
		public uint InviterRewardCard;
	}

	public struct ItemData
	{
		public uint ItemID;
		public uint ItemType;
		public string Name;
		public string ItemDesc;
		public string IconGroup;
		public string IconElement;
		public uint AddHP;
		public uint AddMP;
		public uint AddAtk;
		public uint AddDef;
		public uint AddAgi;
		public uint AddWis;
		public uint MaxCount;
		public uint CardPoolId;
		public uint ShieldType;
	}

	public struct ItemNode
	{
		public uint NodeID;
		public string Desc;
		public uint ItemID;
		public uint ItemCount;
		public uint GMoney;
		public uint Exp;
	}

	public enum MEAIState
	{
		EAIBorn,
		EAIIdle,
		EAIPatrol,
		EAIChase,
		EAIAttack,
	}

	public enum MEAccountBriefStatus
	{
		MEAccountBrief_None,
		MEAccountBrief_Map,
		MEAccountBrief_MakeFriend,
		MEAccountBrief_GoActionMap,
		MEAccountBrief_EnhanceCard,
		MEAccountBrief_RecoverHealth,
		MEAccountBrief_SeasonBattle,
		/// <summary>
		/// Max is 7 and RandomBoss follows it as 8, so a loop bounded by Max leaves RandomBoss out.
		/// </summary>
		MEAccountBrief_Max,
		MEAccountBrief_RandomBoss,
	}

	public enum MEAttackShape
	{
		/// <summary>
		/// Starts at 1, so default(MEAttackShape), which is 0, matches neither shape.
		/// </summary>
		EAttackShape_Sphere = 1,
		EAttackShape_Capsule = 2,
	}

	public enum MEBuffCondition
	{
		EBuffCondition_Attack,
		EBuffCondition_Damage,
	}

	/// <summary>
	/// Each value is set explicitly, so reordering members leaves these numbers unchanged.
	/// </summary>
	public enum MEItemConst
	{
		ActionEnterItem = 1,
		ActionEnterSeniorItem = 2,
		HealthRecoverItemId = 11,
		GMoneyItemId = 21,
		MatchSeasonEnterItemId = 10001,
		DefaultShieldItem = 30001,
	}

	public enum MEQuestTalkSide
	{
		MEQuestTalk_Left,
		MEQuestTalk_Right,
		/// <summary>
		/// Max is 2, the count of sides before it.
		/// </summary>
		MEQuestTalk_Max,
	}

	public enum MEUserLayer
	{
		/// <summary>
		/// As layer numbers, each value is a bit position: MonsterLayer 10 gives a mask of 1
		/// &lt;&lt; 10, which is 1024.
		/// </summary>
		GroundLayer = 8,
		MainCtrlLayer = 9,
		MonsterLayer = 10,
		MainAttackLayer = 11,
		MobAttackLayer = 12,
		Boundries = 13,
	}

	public struct MWinCardGestureGen
	{
		public uint GestureGroupId;
		public uint AppearRate;
		public uint Damage;
	}

	public enum MSceneIDs
	{
		LoginScene,
		CardMainScene,
		CardQuestMap,
		ActionQuestMap,
		CardBattleScene,
		CardOperation,
		SocialOperation,
		BattleSeason,
		Tutorial0,
		RandomBossScene,
		WinCardScene,
		BattleArrayScene,
		StoryOn,
		/// <summary>
		/// MAX is 13, the number of scenes listed before it, with LoginScene at 0 and StoryOn at
		/// 12.
		/// </summary>
		MSceneIDs_MAX,
	}

	public struct SpriteEffect
	{
		public string spritePath;
		public Vector3 spritePos;
		public Vector2 spriteSize;
		public string spriteAnim;
	}

	public struct SpriteKeyFrame
	{
		public float keyTime;
		public Vector2 scale;
		public string effect;
		public Vector3 effectOffset;
		public float effectLife;
		public Color color;
		public Vector3 trans;
		public string sound;
		/// <summary>
		/// spriteEffect is a struct field, so each key frame holds its own copy of the sprite
		/// effect.
		/// </summary>
		public SpriteEffect spriteEffect;
	}

	public struct TalkContent
	{
		public string LeftName;
		public string LeftGroup;
		public string LeftElement;
		public MEQuestTalkSide TalkSide;
		public string Talk;
	}

	public struct TeamProperty
	{
		public uint Lv;
		public uint ExpAll;
		public uint Health;
		public uint Leadership;
		public uint Friend;
		public uint FriendFight;
	}

	/// <summary>
	/// Sparse explicit values: None 0, CreateName 3, GotoAction 20002.
	/// </summary>
	public enum METutorialTriggerId
	{
		METutorialTrigger_None,
		METutorialTrigger_CreateName = 3,
		METutorialTrigger_GotoAction = 20002,
	}

	public struct TimeBasedItem
	{
		public uint ItemID;
		public string ItemName;
		public string IconGroup;
		public string IconElement;
		public string ItemDesc;
		public uint ItemType;
		public uint LifeTime;
		public uint UseOnce;
		public uint MinUseGold;
		public uint BonusGold;
	}
}
