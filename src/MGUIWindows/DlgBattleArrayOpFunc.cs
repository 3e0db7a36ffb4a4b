/*
 * Main battle-array button panel with back, rank, attack-log, formation and search buttons,
 * created by name in CreateImage while the layout loads. It rests against the right screen edge 20
 * scaled units below VerticalMargin, hides just past that edge, and is created in the hidden
 * position.
 */
using UnityEngine;
using System;
using MGUIElements;

namespace MGUIWindows {
	public class DlgBattleArrayOpFunc : HorizontalMovablePanel {
		
		MWinImageBtn mbtnBattleArrayBack = null;
		
		MWinImageBtn mbtnBattleArrayRank = null;
		
		MWinImageBtn mbtnBattleArrayAttackLog = null;
		
		/// <summary>
		/// Only the formation and search buttons are exposed outside the class.
		/// </summary>
		public MWinImageBtn mbtnBattleArrayFormation = null;
		
		public MWinImageBtn mbtnBattleArraySearch = null;
		
		public DlgBattleArrayOpFunc(float VerticalMargin) {
			
			Load("WindowLayouts/BattleArrayOpFunc");
			
			// For example, a 1280-wide screen and a 300-wide panel give a resting x of 980 and a
			// hidden x of 1280.
			mFixedPosX = Screen.width - mRect.width;
			mFixedPosY = VerticalMargin + GetScreenScale(20f);
			mHidePosX = Screen.width;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
		}
		
		public override MWindow CreateImage(string winName) {			
			
			if (winName.CompareTo("btnBattleArrayBack") == 0) {
				
				mbtnBattleArrayBack = new MWinImageBtn();
				return mbtnBattleArrayBack;
			}
			else if (winName.CompareTo("btnBattleArrayRank") == 0) {
				
				mbtnBattleArrayRank = new MWinImageBtn();
				return mbtnBattleArrayRank;
			}
			else if (winName.CompareTo("btnBattleArrayAttackLog") == 0) {
				
				mbtnBattleArrayAttackLog = new MWinImageBtn();
				return mbtnBattleArrayAttackLog;
			}
			else if (winName.CompareTo("btnBattleArrayFormation") == 0) {
				
				mbtnBattleArrayFormation = new MWinImageBtn();
				return mbtnBattleArrayFormation;
			}
			else if (winName.CompareTo("btnBattleArraySearch") == 0) {
				
				mbtnBattleArraySearch = new MWinImageBtn();
				return mbtnBattleArraySearch;
			}
			
			return base.CreateImage(winName);
		}
	}
}
