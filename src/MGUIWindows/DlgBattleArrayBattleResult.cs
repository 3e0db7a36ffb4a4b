/*
 * Result or replay panel for one battle-array fight. It slides in from the right edge. SetData
 * fills the title, the base icon and name, both players' names and leader icons, the money and
 * cash taken, and both score changes. It places the win and lose images by outcome and reddens the
 * losing side's score.
 */
using UnityEngine;
using CSNetBase;
using MGUIElements;
using MGameDefines;
using MGUIManagement;
using MGUIGui;


namespace MGUIWindows
{
	class DlgBattleArrayBattleResult : HorizontalMovablePanel
	{
		private MWinImage mimgTitle;
		private MWinImage mmapicon;
		private MWinImage mWin;
		private MWinImage mLose;

		private MWinImage matkIcon;
		private MWinImage mdefIcon;
		private BABaseNameTag mbaseName;
		private MWinLabel matkName;
		private MSmallTeamStatusLabel matkTakeGmoney;
		private MSmallTeamStatusLabel matkTakeCash;
		private MSmallTeamStatusLabel matkWinScore;

		private MWinLabel mdefName;
		private MSmallTeamStatusLabel mdefTakeGmoney;
		private MSmallTeamStatusLabel mdefTakeCash;
		private MSmallTeamStatusLabel mdefWinScore;

		public DlgBattleArrayBattleResult(float VerticalMargin)
		{
			Load("WindowLayouts/BattleArrayBattleResult");

			mFixedPosX = (Screen.width	- mRect.width) / 2f;
			// Centers the panel in the space below the margin; a screen of 640 with a margin of 40
			// and a panel of 300 gives 40+150=190.
			mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height) / 2f;
			mHidePosX = Screen.width;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY));
		}

		public void SetData(bool bReplay, uint BaseType,
			string sBaseGroup, string sBaseElement,
			string sAtkName, uint atkLeadCardId,
			string sDefName, uint defLeadCardId, bool bWon,
			int nTakeGmoney, int nTakeCash, 
			int deltaScore, int rivalDeltaScore)
		{
			// The same panel serves replays, which only changes the title image.
			if (bReplay)
			{
				mimgTitle.InitImage("GUI_MainMenu_New", "ba_txt_replay");
			}
			else
			{
				mimgTitle.InitImage("GUI_MainMenu_New", "ba_txt_battle_result");
			}
			mmapicon.InitImage(sBaseGroup, sBaseElement);
			mbaseName.SetName(BaseType);
			matkName.SetText(sAtkName);
			CardBase atkCB = MLDB.Instance.GetCardBase(atkLeadCardId);
			if (null != atkCB)
			{
				matkIcon.InitImage(atkCB.IconGroup, atkCB.IconElement);
			}
			else
			{
				// A leader card id with no CardBase hides that icon.
				matkIcon.Show(false);
			}
			mdefName.SetText(sDefName);
			 
			CardBase defCB = MLDB.Instance.GetCardBase(defLeadCardId);
			if (null != defCB)
			{
				mdefIcon.InitImage(defCB.IconGroup, defCB.IconElement);
			}
			else
			{
				mdefIcon.Show(false);
			}

			matkTakeGmoney.SetText(nTakeGmoney.ToString());
			matkTakeCash.SetText(nTakeCash.ToString());
			// The defender shows the same amounts as the attacker with a "- " prefix, as a loss.
			mdefTakeGmoney.SetText("- " + nTakeGmoney.ToString());
			mdefTakeCash.SetText("- " + nTakeCash.ToString());

			// With bWon the win image sits at a scaled x of 46 and the lose image at 286, and the
			// defender's score turns red. Otherwise the images swap and the attacker's score is
			// red.
			if (bWon)
			{
				mWin.mRect.x = GetScreenScale(46f);
				mLose.mRect.x = GetScreenScale(286f);

				// Deltas print with int formatting, so a negative delta shows its own minus sign.
				matkWinScore.SetText(deltaScore.ToString());
				matkWinScore.SetTextColor(Color.white);

				mdefWinScore.SetText(rivalDeltaScore.ToString());
				mdefWinScore.SetTextColor(Color.red);
			}
			else
			{
				mWin.mRect.x = GetScreenScale(286f);
				mLose.mRect.x = GetScreenScale(46f);

				matkWinScore.SetText(deltaScore.ToString());
				matkWinScore.SetTextColor(Color.red);

				mdefWinScore.SetText(rivalDeltaScore.ToString());
				mdefWinScore.SetTextColor(Color.white);
			}
		}

		public override MWindow CreateLabel(string winName)
		{
			if ("atkName" == winName)
			{
				matkName = new MWinLabel();
				return matkName;
			}
			if ("atkTakeGmoney" == winName)
			{
				matkTakeGmoney = new MSmallTeamStatusLabel();
				return matkTakeGmoney;
			}
			if ("atkTakeCash" == winName)
			{
				matkTakeCash = new MSmallTeamStatusLabel();
				return matkTakeCash;
			}
			if ("atkWinScore" == winName)
			{
				matkWinScore = new MSmallTeamStatusLabel();
				return matkWinScore;
			}
			if ("defName" == winName)
			{
				mdefName = new MWinLabel();
				return mdefName;
			}
			if ("defTakeGmoney" == winName)
			{
				mdefTakeGmoney = new MSmallTeamStatusLabel();
				return mdefTakeGmoney;
			}
			if ("defTakeCash" == winName)
			{
				mdefTakeCash = new MSmallTeamStatusLabel();
				return mdefTakeCash;
			}
			if ("defWinScore" == winName)
			{
				mdefWinScore = new MSmallTeamStatusLabel();
				return mdefWinScore;
			}
			return base.CreateLabel(winName);
		}

		public override MWindow CreateImage(string winName)
		{
			if ("baseName" == winName)
			{
				mbaseName = new BABaseNameTag();
				return mbaseName;
			}
			if ("mapicon" == winName)
			{
				mmapicon = new MWinImage();
				return mmapicon;
			}
			if ("imgTitle" == winName)
			{
				mimgTitle = new MWinImage();
				return mimgTitle;
			}
			if ("winImg" == winName)
			{
				mWin = new MWinImage();
				return mWin;
			}
			if ("loseImg" == winName)
			{
				mLose = new MWinImage();
				return mLose;
			}
			if ("atkIcon" == winName)
			{
				matkIcon = new MWinImage();
				return matkIcon;
			}
			if ("defIcon" == winName)
			{
				mdefIcon = new MWinImage();
				return mdefIcon;
			}
			return base.CreateImage(winName);
		}

		public override bool Contains(Vector2 screenPos)
		{
			return true;
		}

		/// <summary>
		/// Unlike the sibling panels there is no rectangle check: every click, inside or outside,
		/// is reported with 0.
		/// </summary>
		public override void OnClick()
		{
			if (null != mCallback)
			{
				mCallback.OnClicked(mWinName, 0);
			}
		}
	}
}
