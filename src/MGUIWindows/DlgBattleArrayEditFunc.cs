/*
 * Right-edge panel with only a back button for formation editing. It rests 20 scaled units below
 * VerticalMargin, hides past the right edge, and is created hidden.
 */
using UnityEngine;
using System;
using MGUIElements;

namespace MGUIWindows {
	public class DlgBattleArrayEditFunc : HorizontalMovablePanel {
		
		MWinImageBtn mbtnBAEditBack = null;
		
		public DlgBattleArrayEditFunc(float VerticalMargin) {
			
			Load("WindowLayouts/BattleArrayEditFunc");
			
			mFixedPosX = Screen.width - mRect.width;
			mFixedPosY = VerticalMargin + GetScreenScale(20f);
			mHidePosX = Screen.width;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
		}
		
		public override MWindow CreateImage(string winName) {			
			if (winName.CompareTo("btnBAEditBack") == 0) {
				
				mbtnBAEditBack = new MWinImageBtn();
				return mbtnBAEditBack;
			}
			
			return base.CreateImage(winName);
		}
	}
}
