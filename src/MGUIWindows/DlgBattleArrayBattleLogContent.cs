/*
 * Panel listing battle-log briefs for one base, as a defense log or an attack log chosen by bDef.
 * The constructor picks the title image and starts the panel hidden off the left edge. SetItems
 * records the base serial, sets the name tag and fills the list container, passing the same flag
 * on. Clicks outside the panel are reported with 0.
 */
using System;
using UnityEngine;
using CSNetBase;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
	public class DlgBattleArrayBattleLogContent : HorizontalMovablePanel
	{
		private MWinImage mmimgTitle;

		private BABaseNameTag mtxtBaseName;

		private CtrlBABattleLogListContainer mListContainer;

		protected long mnBaseSrl;
		/// <summary>
		/// Any nonzero value selects the defense log.
		/// </summary>
		private byte mbDef = 1;

		public byte bDef
		{
			get
			{
				return mbDef;
			}
		}

		public long BaseSrl
		{
			get
			{
				// 0 until SetItems runs, then the serial of the list last shown.
				return mnBaseSrl;
			}
		}

		public DlgBattleArrayBattleLogContent(float VerticalMargin, byte bDef)
		{
			Load("WindowLayouts/BattleArrayBattleLogList");

			mFixedPosX = (Screen.width - mRect.width) / 2f;
			mFixedPosY = VerticalMargin + GetScreenScale(20f);

			mHidePosX = -(mRect.width);
			mAnimTime = 0.2f;
			mbDef = bDef;
			if (bDef > 0)
			{
				mmimgTitle.InitImage("GUI_MainMenu_New", "ba_txt_deflog");
			}
			else
			{
				// The attack title is also shifted to a scaled x of 13.
				mmimgTitle.mRect.x = GetScreenScale(13f);
				mmimgTitle.InitImage("GUI_MainMenu_New", "ba_txt_atklog");
			}
			SetScreenPos(new Vector3(mHidePosX, mFixedPosY));
		}

		public void SetItems(uint BaseType, BattleArrayBattleLogBriefList logList)
		{
			mnBaseSrl = logList.nBaseSrl;
			mtxtBaseName.SetName(BaseType);
			// The container also receives the defense/attack flag.
			mListContainer.SetItems(logList,mbDef);
			SetScreenPos(new Vector3(mRect.x, mRect.y));
		}

		public override MWindow CreateGroup(string winName)
		{
			if ("BattleLogListContainer" == winName)
			{
				mListContainer = new CtrlBABattleLogListContainer();
				return mListContainer;
			}
			return base.CreateGroup(winName);
		}

		public override MWindow CreateImage(string winName)
		{
			if ("imgTitle" == winName)
			{
				mmimgTitle = new MWinImage();
				return mmimgTitle;
			}
			if ("txtBaseName" == winName)
			{
				mtxtBaseName = new BABaseNameTag();
				return mtxtBaseName;
			}

			return base.CreateImage(winName);
		}

		public override bool Contains(Vector2 screenPos)
		{
			return true;
		}

		/// <summary>
		/// Contains claims every position, so clicks outside mRect arrive here and are reported
		/// with 0.
		/// </summary>
		public override void OnClick()
		{
			if (null != mCallback && false == mRect.Contains(Event.current.mousePosition))
			{
				mCallback.OnClicked(mWinName, 0);
			}
		}
	}
}
