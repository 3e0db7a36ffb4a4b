/*
 * Right-edge button panel with back and view-formation buttons. It rests 20 scaled units below
 * VerticalMargin, hides just past the right screen edge, and starts hidden.
 */
using UnityEngine;
using System;
using MGUIElements;

namespace MGUIWindows {
	public class DlgBAVisitOpFunc : HorizontalMovablePanel {
		
		MWinImageBtn mbtnBAAttackBack = null;
		
		MWinImageBtn mbtnBAAttackViewFormation = null;
		
		public DlgBAVisitOpFunc(float VerticalMargin) {
			
			Load("WindowLayouts/BAVisitOpFunc");
			
			mFixedPosX = Screen.width - mRect.width;
			mFixedPosY = VerticalMargin + GetScreenScale(20f);
			mHidePosX = Screen.width;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
		}
		
		/// <summary>
		/// Creates the two buttons by their layout names; any other name goes to the base factory.
		/// </summary>
		public override MWindow CreateImage(string winName) {			
			
			if (winName.CompareTo("btnBAAttackBack") == 0) {
				
				mbtnBAAttackBack = new MWinImageBtn();
				return mbtnBAAttackBack;
			}
			else if (winName.CompareTo("btnBAAttackViewFormation") == 0) {
				
				mbtnBAAttackViewFormation = new MWinImageBtn();
				return mbtnBAAttackViewFormation;
			}
			
			return base.CreateImage(winName);
		}
	}
}
