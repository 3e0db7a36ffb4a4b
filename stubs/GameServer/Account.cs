// An account of the game server's stand-in, kept in memory: its login (device id, account name, password hash as the
// client sends it), the character (AccountInfo in the client's own wire type) and its inventories.
using System;
using System.Collections.Generic;
using CSNetBase;

namespace GameServer
{
	public class Account
	{
		// One health point comes back every HealthRecoverSeconds (3 minutes, as ItemUseMsgbox counts), up to MaxHealth.
		public const float HealthRecoverSeconds = 180f;

		public string msDeviceId = string.Empty;
		public string msAccount = string.Empty;
		public string msPWord = string.Empty;
		public uint mnSequenceKey;
		public AccountInfo mInfo = new AccountInfo();
		public List<CardInfo> mlCards = new List<CardInfo>();
		public List<ItemInfo> mlItems = new List<ItemInfo>();
		public List<TimeBaseItemInfo> mlTimeItems = new List<TimeBaseItemInfo>();
		public uint mnHonorPoint;
		public uint mnTotalMatchCnt;
		public uint mnTotalWinCnt;
		public uint mnTotalLoseCnt;
		public string msShortResume = string.Empty;
		// The level, card count and honour that the client's records last showed (Server.PushRecords).
		public string msRecordsTold;
		public DateTime mtHealth = DateTime.UtcNow;
		public ActionRun mActionRun;
		public Dictionary<uint, List<uint>> mdActionCollects = new Dictionary<uint, List<uint>>();
		// The money the account has recharged (its VIP rank follows it); this server never raises it.
		public uint mnRechargeTotal;

		// Social module (Server.Social.cs): friends, the requests received, mails, the day's friend fights, the invite
		// relation (mnInvitedBy: the ASN whose invite code the character was created with) and the invite rewards given.
		public List<FriendLink> mlFriends = new List<FriendLink>();
		public List<uint> mlFriendRequests = new List<uint>();
		public List<Mail> mlMails = new List<Mail>();
		public DateTime mtFriendFightDay;
		public uint mnInvitedBy;
		public uint mnInviteRewardFlags;

		// Battle array (Server.BattleArray.cs).
		public BattleArrayState mBattleArray;

		// Quest map and random bosses (Server.QuestMap.cs).
		public QuestState mQuest = new QuestState();

		public uint ASN
		{
			get { return mInfo.nASN; }
		}

		public bool HasCharacter
		{
			get { return !string.IsNullOrEmpty(mInfo.sCharName); }
		}

		// teamProps.xml: ExpAll(Lv) = 25*(Lv-1)*Lv, Lv 1..19.
		public uint Level
		{
			get
			{
				uint nLv = 1;
				while (nLv < 19 && 25 * nLv * (nLv + 1) <= mInfo.nExpAll)
				{
					nLv++;
				}
				return nLv;
			}
		}

		public uint MaxHealth
		{
			get { return 20 + 2 * (Level - 1); }
		}

		// Main scene: the day of the last daily login reward and its place in the 7-day row (the day an account is
		// made counts as rewarded), the daily quest counts of mtDaily's day and the ones taken, the tiers taken of each
		// accomplishment, recharges made and their bonuses taken, gift codes used, and what the next start-of-game
		// notices tell (the season and battle-array modules set them).
		public DateTime mtDailyReward = DateTime.Today;
		public uint mnDailyRewardDay;
		public DateTime mtDaily = DateTime.Today;
		public Dictionary<uint, uint> mdDailyCounts = new Dictionary<uint, uint>();
		public List<uint> mlDailyTaken = new List<uint>();
		public Dictionary<uint, uint> mdAccomplishTaken = new Dictionary<uint, uint>();
		public uint mnRechargeCnt;
		public uint mnRechargeBonusTaken;
		public List<string> mlGiftCodes = new List<string>();
		public string msSeasonName = string.Empty;
		public uint mnSeasonRank;
		public uint mnSeasonRankTold;
		public string msBAAttacker = string.Empty;

		public CardInfo GetCard(long nCardSrl)
		{
			return mlCards.Find(c => c.nCardSrl == nCardSrl);
		}

		// Gives back the health points due since mtHealth and sets fNextUpdate to the seconds until the next one.
		public void UpdateHealth(DateTime tNow)
		{
			if (mInfo.nHealth >= MaxHealth)
			{
				mtHealth = tNow;
			}
			else
			{
				uint nGain = (uint)((tNow - mtHealth).TotalSeconds / HealthRecoverSeconds);
				mInfo.nHealth = Math.Min(MaxHealth, mInfo.nHealth + nGain);
				mtHealth = mInfo.nHealth >= MaxHealth ? tNow : mtHealth.AddSeconds(nGain * HealthRecoverSeconds);
			}
			mInfo.fNextUpdate = HealthRecoverSeconds - (float)(tNow - mtHealth).TotalSeconds;
		}
	}
}
