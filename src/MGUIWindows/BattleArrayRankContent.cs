/*
 * Builds the battle-array ranking panel. DlgBARankContent loads its layout and keeps the named
 * children it creates in CreateGroup and CreateLabel. SetItems shows the score bracket and passes
 * the rank list to a vertical scroll container. The container's inner list makes one
 * CtrlBattleArrayRankItem per user brief and stacks them top to bottom. Each row's detail button
 * reports that user's ASN through the callback. The panel captures every click and reports clicks
 * outside its rectangle with the value 0.
 */
using System;
using UnityEngine;
using CSNetBase;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
	public class CtrlBARankItemBtn : MWinImageBtn 
	{
		public uint mnASN;

		public CtrlBARankItemBtn()
		{

		}

		/// <summary>
		/// Sends the row's ASN only when a callback is set and the button is enabled; base handling
		/// runs in either case.
		/// </summary>
		public override void OnClick()
		{
			if (null != mCallback && mbEnabled)
			{
				mCallback.OnClicked(mWinName, mnASN);
			}
			base.OnClick();
		}
	}

	public class CtrlBattleArrayRankItem : MWindowGameCtrl
	{
		private CtrlBARankItemBtn mbtnBAUserDetail;
		private MWinImage muserIcon;
		private MWinLabel mtxtName;
		private MSmallTeamStatusLabel mtxtRank;
		private MSmallTeamStatusLabel mtxtScore;
		private MSmallTeamStatusLabel mtxtWin;
		private MSmallTeamStatusLabel mtxtLose;

		public CtrlBattleArrayRankItem()
		{
			Load("WindowLayouts/BattleArrayRankItem");
		}

		/// <summary>
		/// Relies on the fields set in CreateImage and CreateLabel for the layout's named children;
		/// a layout lacking one of those names leaves that field null here.
		/// </summary>
		public void SetData(uint nRank, BattleArrayUserBrief userBrief)
		{
			// Stored on the button so a later click reports which user this row shows.
			mbtnBAUserDetail.mnASN = userBrief.nASN;
			CardBase cb = MLDB.Instance.GetCardBase(userBrief.nLeaderID);
			// An unknown leader card hides the icon instead of leaving it blank.
			if (null != cb)
			{
				muserIcon.InitImage(cb.IconGroup, cb.IconElement);
			}
			else
			{
				muserIcon.Show(false);
			}
			mtxtName.SetText(userBrief.UserName);
			mtxtRank.SetText(nRank.ToString());
			mtxtScore.SetText(userBrief.nScore.ToString());
			mtxtWin.SetText(userBrief.nTotalWin.ToString());
			mtxtLose.SetText(userBrief.nTotalLose.ToString());
		}
		public override MWindow CreateImage(string winName)
		{
			if ("btnBAUserDetail" == winName)
			{
				mbtnBAUserDetail = new CtrlBARankItemBtn();
				return mbtnBAUserDetail;
			}
			if ("userIcon" == winName)
			{
				muserIcon = new MWinImage();
				return muserIcon;
			}
			return base.CreateImage(winName);
		}

		public override MWindow CreateLabel(string winName)
		{
			if ("txtName" == winName)
			{
				mtxtName = new MWinLabel();
				return mtxtName;
			}
			if ("txtRank" == winName)
			{
				mtxtRank = new MSmallTeamStatusLabel();
				return mtxtRank;
			}
			if ("txtScore" == winName)
			{
				mtxtScore = new MSmallTeamStatusLabel();
				return mtxtScore;
			}
			if ("txtWin" == winName)
			{
				mtxtWin = new MSmallTeamStatusLabel();
				return mtxtWin;
			}
			if ("txtLose" == winName)
			{
				mtxtLose = new MSmallTeamStatusLabel();
				return mtxtLose;
			}
			return base.CreateLabel(winName);
		}

	}

	class CtrlBARankItemList : MWinGroup
	{
		public CtrlBARankItemList() : base()
		{

		}
		/// <summary>
		/// Rebuilds from scratch: the scroll offset goes back to 0, old rows are dropped, and ranks
		/// count from 1 in list order.
		/// </summary>
		public void SetItems(BattleArrayRankList rankList)
		{
			mRect.y = 0;
			mChildren.Clear();
			float fPosY = 0;
			uint nRank = 1;
			foreach (BattleArrayUserBrief userBrief in rankList.lRanks)
			{
				CtrlBattleArrayRankItem item = new CtrlBattleArrayRankItem();
				item.SetData(nRank, userBrief);
				nRank++;
				mChildren.Add(item);
				item.mRect.y = fPosY;
				// Rows are spaced by a scaled 5-unit gap; three 40-high rows with a gap of 5 sit
				// at 0, 45 and 90, ending with fPosY=135.
				fPosY += item.mRect.height + GetScreenScale(5f);
			}
			// With an empty list the previous width and height stay as they were.
			if (0 < mChildren.Count)
			{
				mRect.width = mChildren[0].mRect.width;
				// Removes the trailing gap, so the three-row example gives height 130.
				mRect.height = fPosY - GetScreenScale(5f);
			}
		}

	}

	class CtrlBARankItemListContainer : MWinVirticalScrollCtrl
	{
		private CtrlBARankItemList mRankList;
		public CtrlBARankItemListContainer()
			: base()
		{
			mRankList = new CtrlBARankItemList();
			// The inner list is the child the scroll control moves.
			mMovableWin = mRankList;
			mChildren.Add(mRankList);
		}
		public void SetItems(BattleArrayRankList rankList)
		{
			mRankList.SetItems(rankList);
		}
	}

	public class DlgBARankContent : HorizontalMovablePanel
	{
		private MTeamStatusLabel mtxtScoreLow;
		private MTeamStatusLabel mtxtScoreHigh;
		private CtrlBARankItemListContainer mListContainer;
		public DlgBARankContent(float VerticalMargin)
		{
			Load("WindowLayouts/BattleArrayRankContent");

			// Centered horizontally, 20 scaled units below the margin, starting fully off the left
			// edge at -width.
			mFixedPosX = (Screen.width - mRect.width) / 2f;
			mFixedPosY = VerticalMargin + GetScreenScale(20f);

			mHidePosX = -(mRect.width);
			mAnimTime = 0.2f;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY));
		}

		public void SetItems(BattleArrayRankList rankList)
		{
			// Integer division floors the score to a multiple of the gap: with a gap of 100, a
			// score of 1234 gives 1200–1300. A gap of 0 throws DivideByZeroException.
			uint nRankScoreLow = rankList.nScore / MSceneData.Instance.mBARankGap * MSceneData.Instance.mBARankGap;
			uint nRankScoreHigh = nRankScoreLow + MSceneData.Instance.mBARankGap;
			mtxtScoreLow.SetText(nRankScoreLow.ToString());
			mtxtScoreHigh.SetText(nRankScoreHigh.ToString());
			mListContainer.SetItems(rankList);
			// Re-applies the panel's current position after the rows have been rebuilt.
			SetScreenPos(new Vector3(mRect.x, mRect.y));
		}

		public override MWindow CreateGroup(string winName)
		{
			if ("BARankListContainer" == winName)
			{
				mListContainer = new CtrlBARankItemListContainer();
				return mListContainer;
			}
			return base.CreateGroup(winName);
		}

		public override MWindow CreateLabel(string winName)
		{
			if ("txtScoreLow" == winName)
			{
				mtxtScoreLow = new MTeamStatusLabel();
				return mtxtScoreLow;
			}
			if ("txtScoreHigh" == winName)
			{
				mtxtScoreHigh = new MTeamStatusLabel();
				return mtxtScoreHigh;
			}
			return base.CreateLabel(winName);
		}

		/// <summary>
		/// Claims every screen position, so OnClick sees clicks outside the panel too.
		/// </summary>
		public override bool Contains(Vector2 screenPos)
		{
			return true;
		}

		public override void OnClick()
		{
			// Only clicks outside mRect reach the callback, with the value 0.
			if (null != mCallback && false == mRect.Contains(Event.current.mousePosition))
			{
				mCallback.OnClicked(mWinName, 0);
			}
		}
	}
}
