/*
 * Slide-in panel that shows a user's base formations in visit mode with a note label above them,
 * and reports clicks that land outside the panel through its callback.
 */
using UnityEngine;
using System;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
	public class DlgBACardFormationView : HorizontalMovablePanel
	{
		protected MWinLabel mtxtNote = null;
		
		protected CtrlBACardFormationContainer mBAFormationContainer = null;
		
		public DlgBACardFormationView(float VerticalMargin) {
			
			Load("WindowLayouts/BattleArrayCardFormationAll");
			
			// Centers the panel horizontally, and vertically within the space below
			// VerticalMargin. For example, a screen height of 720, a margin of 80 and a panel
			// height of 400 give 80 + 240/2 = 200. The hidden position is off the left edge, and
			// the panel starts there.
			mFixedPosX = (Screen.width - mRect.width)/2;
			mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height)/2;
			mHidePosX = -mRect.width;
			mAnimTime = 0.2f;
			
			mtxtNote.SetText(MLDB.Instance.GetString("BattleArray_Revenge_Remove_Shield"));

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
		}
		
		public void SetItem(BattleArrayUserInfo userinfo)
		{
			mBAFormationContainer.ResetItems(userinfo, true);
		}
		
		public override MWindow CreateGroup(string winName)
		{
			if (winName.CompareTo("BACardFormationContainer") == 0)
			{
				mBAFormationContainer = new CtrlBACardFormationContainer();
				return mBAFormationContainer;
			}
			
			return base.CreateGroup(winName);
		}
		
		public override MWindow CreateLabel(string winName)
		{
			if (winName.CompareTo("txtNote") == 0)
			{
				mtxtNote = new MWinLabel();
				return mtxtNote;
			}
			
			return base.CreateLabel(winName);
		}
		
		/// <summary>
		/// Claims every point, so clicks anywhere reach OnClick, which then ignores those inside
		/// the panel.
		/// </summary>
		public override bool Contains(Vector2 screenPos)
		{
			return true;
		}
		
		public override void OnClick()
		{
			if (mCallback != null && !mRect.Contains(Event.current.mousePosition))
			{
				mCallback.OnClicked(mWinName, 0L);
			}
		}
	}
}
