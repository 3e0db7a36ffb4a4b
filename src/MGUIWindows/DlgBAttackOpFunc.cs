/*
 * Right-edge attack panel with back, next and view-formation buttons. It rests against the right
 * screen edge 20 scaled units below VerticalMargin, hides just past that edge, and is created
 * hidden.
 */
using UnityEngine;
using System;
using MGUIElements;

namespace MGUIWindows {
	public class DlgBAttackOpFunc : HorizontalMovablePanel {
		
		MWinImageBtn mbtnBAAttackBack = null;
		
		MWinImageBtn mbtnBAAttackNext = null;
		
		MWinImageBtn mbtnBAAttackViewFormation = null;
		
		public DlgBAttackOpFunc(float VerticalMargin, bool bRevenge) {
			
			Load("WindowLayouts/BAttackOpFunc");
			
			// For a revenge attack the next button is hidden. This relies on CreateImage having
			// created that button during Load.
			if ( bRevenge ) {
				
				mbtnBAAttackNext.Show(false);
			}
			
			mFixedPosX = Screen.width - mRect.width;
			mFixedPosY = VerticalMargin + GetScreenScale(20f);
			mHidePosX = Screen.width;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
		}
		
		public override MWindow CreateImage(string winName) {			
			
			if (winName.CompareTo("btnBAAttackBack") == 0) {
				
				mbtnBAAttackBack = new MWinImageBtn();
				return mbtnBAAttackBack;
			}
			else if (winName.CompareTo("btnBAAttackNext") == 0) {
				
				mbtnBAAttackNext = new MWinImageBtn();
				return mbtnBAAttackNext;
			}
			else if (winName.CompareTo("btnBAAttackViewFormation") == 0) {
				
				mbtnBAAttackViewFormation = new MWinImageBtn();
				return mbtnBAAttackViewFormation;
			}
			
			
			return base.CreateImage(winName);
		}
	}
}
