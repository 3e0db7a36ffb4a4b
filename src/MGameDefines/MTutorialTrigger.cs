/*
 * Lists tutorial talk ids as one enum of hand-set, sparse values grouped by tens per topic, with
 * None as 0 so a default value means no talk.
 */
using MGameDefines;
using CSProtocol;

namespace MGameDefines
{
	public enum METutorialTalkId
	{
		METutorialTalk_None,
		METutorialTalk_GotoAction = 11,
		METutorialTalk_StartAction = 12,
		METutorialTalk_EndAction = 13,
		METutorialTalk_Action0 = 21,
		METutorialTalk_Action1 = 24,
		METutorialTalk_Formation0 = 31,
		METutorialTalk_Formation1 = 37,
		METutorialTalk_CardEnhance0 = 41,
		METutorialTalk_CardEnhance1 = 42,
		METutorialTalk_CardEnhance2 = 43,
		METutorialTalk_CardEnhance3 = 44,
		METutorialTalk_CardEnhance4 = 45,
		METutorialTalk_CardStrengthen0 = 51,
		METutorialTalk_CardStrengthen1 = 52,
		METutorialTalk_HealthRecover = 61,
		METutorialTalk_FirstPKEnterItemStart = 71,
		METutorialTalk_NoPKEneterItem = 81,
		METutorialTalk_NoPKFormation = 82,
		METutorialTalk_SeasonBattle0 = 83,
		METutorialTalk_SeasonBattle1 = 84,
		METutorialTalk_FirstPKMode = 91,
		METutorialTalk_FirstBAGetProp = 92,
		METutorialTalk_FirstBAFormation0 = 93,
		METutorialTalk_FirstBAFormation1 = 94,
		METutorialTalk_FirstBAFight0 = 95,
		METutorialTalk_FirstBAFight1 = 96,
		METutorialTalk_ActionItemFull = 101,
		METutorialTalk_PKItemFull = 102,
		METutorialTalk_EventStart = 103,
		METutorialTalk_PKFormation0 = 201,
		/// <summary>
		/// 202 is skipped between PKFormation0 and PKFormation1.
		/// </summary>
		METutorialTalk_PKFormation1 = 203,
		/// <summary>
		/// A new member added after this one without a value would take 205, one past this one, so
		/// give it an explicit number.
		/// </summary>
		METutorialTalk_PKFormation_No5Card = 204,
	}
}
