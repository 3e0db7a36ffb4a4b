/*
 * Panel shown before attacking a rival base. It slides in from the right edge and starts the
 * "meet_enemy" sound, which only CleanUp stops. It shows a formatted message naming the rival and
 * the chosen base type. FadeChildren applies one alpha to the message and both buttons. Clicks
 * outside its rectangle are reported with 0.
 */
using System;
using UnityEngine;
using CSNetBase;
using MGUIElements;
using MGameDefines;
using MGUIManagement;
using MGUIGui;

namespace MGUIWindows
{
	public class DlgBAStartAttack : HorizontalMoveFadablePanel 
	{
		private MWinLabel mTxt;
		private MWinLabel mtxtNote;
		long mnBaseSrl;
		MWinImageBtn mBtnStartFight;
		MWinImageBtn mBtnBackFormation;
		SoundMgr mSoundmgr;

		public long BaseSrl
		{
			get
			{
				return mnBaseSrl;
			}
		}

		public DlgBAStartAttack(SoundMgr soundmgr,BattleArrayUserInfo rivalInfo, long nBaseSrl, float VerticalMargin)
		{
			Load("WindowLayouts/BattleArrayStartAttack");
			mnBaseSrl = nBaseSrl;

			mFixedPosX = (Screen.width	- mRect.width) / 2f;
			// Centered in the screen height minus the margin; a screen of 640 with a margin of 40
			// and a panel of 200 gives y=200.
			mFixedPosY = (Screen.height - VerticalMargin - mRect.height) / 2f;
			// The hidden position sits just past the right edge.
			mHidePosX = Screen.width;

			Vector3 pos = new Vector3(mHidePosX, mFixedPosY);
			SetScreenPos(pos);

			mSoundmgr = soundmgr;
			// A null SoundMgr is allowed and simply skips the sound.
			if (null != mSoundmgr)
			{
				mSoundmgr.PlaySound("meet_enemy", true);
			}

			// Only the base whose serial matches sets the text; with no match the label keeps its
			// layout text, and with several matches the last one wins.
			foreach (BattleArrayBaseInfo BAInfo in rivalInfo.lBaseInfo)
			{
				if (nBaseSrl == BAInfo.nSrl)
				{
					string sTxt = string.Format(MLDB.Instance.GetString("BattleArrayBattleStart_StartTxt"), rivalInfo.UserName, MLDB.Instance.GetBABaseName(BAInfo.BaseType));
					mTxt.SetText(sTxt);
				}
			}
		}

		/// <summary>
		/// Must be called when the panel closes, since nothing else stops the sound.
		/// </summary>
		public void CleanUp()
		{
			if (null != mSoundmgr)
			{
				mSoundmgr.StopSound("meet_enemy");
			}
		}

		protected override void FadeChildren(float alpha)
		{
			mTxt.SetTextAlpha(alpha);
			mBtnStartFight.SetImgAlpha(alpha);
			mBtnStartFight.SetTextAlpha(alpha);
			mBtnBackFormation.SetImgAlpha(alpha);
			mBtnBackFormation.SetTextAlpha(alpha);
		}

		public override MWindow CreateImage(string winName)
		{
			if ("BackFormation" == winName)
			{
				mBtnBackFormation = new MWinImageBtn();
				return mBtnBackFormation;
			}
			if ("StartFight" == winName)
			{
				mBtnStartFight = new MWinImageBtn();
				return mBtnStartFight;
			}
			return base.CreateImage(winName);
		}

		public override MWindow CreateLabel(string winName)
		{
			if ("txtStartFight" == winName)
			{
				mTxt = new MWinLabel();
				return mTxt;
			}
			if ("txtNote" == winName)
			{
				mtxtNote = new MWinLabel();
				return mtxtNote;
			}
			
			return base.CreateLabel(winName);
		}
		public override bool Contains(Vector2 screenPos)
		{
			return true;
		}

		public override void OnClick()
		{
			if (null != mCallback && false == mRect.Contains(Event.current.mousePosition))
			{
				mCallback.OnClicked(mWinName, 0);
			}
		}
	}
}
