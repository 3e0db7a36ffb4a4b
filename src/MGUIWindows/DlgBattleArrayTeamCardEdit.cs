/*
 * Centered popup for one formation slot. Both buttons are tagged with the slot index, and the card
 * currently in that slot decides how they look. Because Contains always returns true, a click
 * anywhere on screen reaches OnClick, which reports the window name with 0 to the callback.
 */
using UnityEngine;
using System;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
	public class DlgBattleArrayTeamCardEdit : MWindowGame
	{
		public CtrlOperateTeamCardOpBtn mBtnCardRemoveBtn = null;
		public CtrlOperateTeamCardOpBtn mBtnChangeBtn = null;
		
		public DlgBattleArrayTeamCardEdit(int formationIdx)
		{
			Load("WindowLayouts/BattleArrayTeamCardEdit");
			
			// set btn formationIdx
			mBtnCardRemoveBtn.mFormationIdx = formationIdx;
			mBtnChangeBtn.mFormationIdx = formationIdx;
			
			// set btn ui
			if (MSceneData.Instance.mCardOpExchangeContext.GetEditCardSrl(formationIdx) > 0L)
			{
				mBtnCardRemoveBtn.Enable(true);
				mBtnChangeBtn.InitImage("GUI_MainMenu04", "btn_formation_change");
			}
			else
			{
				mBtnCardRemoveBtn.Enable(false);
				mBtnChangeBtn.InitImage("GUI_MainMenu04", "btn_formation_add");
			}
			
			SetScreenPos(new Vector3((Screen.width - mRect.width)/2, (Screen.height - mRect.height)/2, 0f));
		}

		public override MWindow CreateImage(string winName)
		{
			if (winName.CompareTo("CardRemoveBtn") == 0)
			{
				mBtnCardRemoveBtn = new CtrlOperateTeamCardOpBtn();

				return mBtnCardRemoveBtn;
			}
			else if (winName.CompareTo("ChangeBtn") == 0)
			{
				mBtnChangeBtn = new CtrlOperateTeamCardOpBtn();

				return mBtnChangeBtn;
			}
			
			return base.CreateImage(winName);
		}
		
		public override bool Contains(Vector2 screenPos)
		{
			return true;
		}
		
		public override void OnClick()
		{
			if (mCallback != null)
			{
				mCallback.OnClicked(mWinName, 0L);
			}
		}
	}
}
