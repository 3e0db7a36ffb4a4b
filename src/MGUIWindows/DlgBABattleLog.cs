/*
 * Builds the scrollable battle-log list. A scroll container passes a list of log briefs to
 * CtrlBABattleLogList, which creates one CtrlBABattleLogItem per brief, fills it as a defense or
 * an attack entry depending on bDef, and stacks the items vertically. Each item's replay and
 * revenge buttons are CtrlBABattleLogBtn instances that carry the log serial, so a click tells the
 * callback which log it belongs to. An item's widget fields are created by its Create hooks while
 * its layout loads, so SetDefenseData and SetAttackData can only be used after construction.
 */
using UnityEngine;
using System;
using CSNetBase;
using MGUIElements;
using MLibrary;

namespace MGUIWindows {
	/// <summary>
	/// Image button that reports its own window name together with mnLogSrl when clicked, instead
	/// of a bare click.
	/// </summary>
	public class CtrlBABattleLogBtn : MWinImageBtn {
		
		/// <summary>
		/// Serial of the log entry this button belongs to; it stays 0 until an item's
		/// SetDefenseData or SetAttackData assigns it.
		/// </summary>
		public long mnLogSrl = 0L;
		
		public override void OnClick()
		{
			// A disabled button skips the callback but still runs the base click handling below.
			if ((mCallback != null) && mbEnabled)
			{
				mCallback.OnClicked(mWinName, mnLogSrl);
			}
			
	        base.OnClick();
    	}
	}
	
	public class CtrlBABattleLogItem : MWindowGameCtrl {
		
		MWinImage mIcon = null;
		
		CtrlBARankItemBtn mbtnBAUserDetail = null;
		
		CtrlBABattleLogBtn mbtnBARevenge = null;
		
		CtrlBABattleLogBtn mbtnBAReplay = null;
		
		MWinLabel mtxtName = null;
		
		MWinLabel mtxtResult = null;
		
		MSmallTeamStatusLabel mtxtTakenGMoney = null;
		
		MSmallTeamStatusLabel mtxtTakenCash = null;
		
		MWinLabel mtxtTimePast = null;
		
		public CtrlBABattleLogItem() {
			Load("WindowLayouts/BattleArrayBattleLogItem");
		}
		
		/// <summary>
		/// Fills the row for a battle where the player defended. Taken amounts are losses here: a
		/// positive value is shown as "- N" in red, and zero as "-0" in white.
		/// </summary>
		public void SetDefenseData(BattleArrayBattleLogBrief logBrief)
		{
			MGameDefines.CardBase card = MLDB.Instance.GetCardBase(logBrief.nLeadCardId);
			
			// When the lead card id has no card record, the icon is hidden.
			if (card != null)
				mIcon.InitImage(card.IconGroup, card.IconElement);
			else
				mIcon.Show(false);

			mtxtName.SetText(logBrief.sCharName);
			
			if ( logBrief.bWon > 0 ) {
				mtxtResult.SetText(MLDB.Instance.GetString("BattleArrayBattleLogBrief_defwin"));
				
			} else {
				mtxtResult.SetText(MLDB.Instance.GetString("BattleArrayBattleLogBrief_deflose"));
				
			}

			if ( 0 < logBrief.nTakenGMoney ) {
				mtxtTakenGMoney.SetText("- " + logBrief.nTakenGMoney);
				mtxtTakenGMoney.SetTextColor(Color.red);

			} else {
				mtxtTakenGMoney.SetText("-0");
				mtxtTakenGMoney.SetTextColor(Color.white);
			}
			
			if ( 0 < logBrief.nTakenCash ) {
				mtxtTakenCash.SetText("- " + logBrief.nTakenCash);
				mtxtTakenCash.SetTextColor(Color.red);
			} else {
				mtxtTakenCash.SetText("-0");
				mtxtTakenCash.SetTextColor(Color.white);
			}

			// Splits the elapsed seconds. For example, nTimePast 3725 gives nHour 1, nMin 2 and
			// nSec 5, so the hour format gets 1 and 2. A value of 125 gives 0, 2 and 5, so the
			// minute format gets 2 and 5.
			uint nHour = logBrief.nTimePast / 3600;
			int nMin = Mathf.FloorToInt(logBrief.nTimePast - nHour * 3600) / 60;
			int nSec = Mathf.FloorToInt(logBrief.nTimePast - nHour * 3600 - nMin * 60);
			
			if (nHour > 0) {
				string strText = string.Format(MLDB.Instance.GetString("BattleArrayBattleLogBrief_TimePastHour"), nHour, nMin);
				mtxtTimePast.SetText(strText);
			} else {
				string strText = string.Format(MLDB.Instance.GetString("BattleArrayBattleLogBrief_TimePastMin"), nMin, nSec);
				mtxtTimePast.SetText(strText);
			}
			
			// The replay button always gets the serial. The revenge button is shown, and given the
			// serial, only while the log has not been revenged.
			mbtnBAReplay.mnLogSrl = logBrief.nLogSrl;
			
			if ( logBrief.bRevenged > 0 ) {
				
				mbtnBARevenge.Show(false);
			} else {
				
				mbtnBARevenge.Show(true);
				mbtnBARevenge.mnLogSrl = logBrief.nLogSrl;
			}
			
			// The user-detail button is keyed by the opponent's account number.
			mbtnBAUserDetail.mnASN = logBrief.nASN;
		}
		
		/// <summary>
		/// Attack rows show the taken amounts as plain white numbers and never offer revenge.
		/// </summary>
		public void SetAttackData(BattleArrayBattleLogBrief logBrief)
		{
			MGameDefines.CardBase card = MLDB.Instance.GetCardBase(logBrief.nLeadCardId);
			
			if (card != null)
				mIcon.InitImage(card.IconGroup, card.IconElement);
			else
				mIcon.Show(false);
			
			mtxtName.SetText(logBrief.sCharName);
			
			if ( logBrief.bWon > 0 ) {
				mtxtResult.SetText(MLDB.Instance.GetString("BattleArrayBattleLogBrief_atkwin"));
				
			} else {
				mtxtResult.SetText(MLDB.Instance.GetString("BattleArrayBattleLogBrief_atklose"));
				
			}
			
			mtxtTakenGMoney.SetTextColor(Color.white);
			mtxtTakenGMoney.SetText(logBrief.nTakenGMoney.ToString());
			
			mtxtTakenCash.SetTextColor(Color.white);
			mtxtTakenCash.SetText(logBrief.nTakenCash.ToString());
			
			uint nHour = logBrief.nTimePast / 3600;
			int nMin = Mathf.FloorToInt(logBrief.nTimePast - nHour * 3600) / 60;
			int nSec = Mathf.FloorToInt(logBrief.nTimePast - nHour * 3600 - nMin * 60);
			
			if (nHour > 0) {
				string strText = string.Format(MLDB.Instance.GetString("BattleArrayBattleLogBrief_TimePastHour"), nHour, nMin);
				mtxtTimePast.SetText(strText);
			} else {
				string strText = string.Format(MLDB.Instance.GetString("BattleArrayBattleLogBrief_TimePastMin"), nMin, nSec);
				mtxtTimePast.SetText(strText);
			}
			
			mbtnBAReplay.mnLogSrl = logBrief.nLogSrl;
			mbtnBARevenge.Show(false);
			mbtnBAUserDetail.mnASN = logBrief.nASN;
		}
		
		/// <summary>
		/// Layout-load hook: windows with these names are created as the typed controls kept in the
		/// fields, and any other name falls back to the base factory.
		/// </summary>
		public override MWindow CreateImage(string winName)
		{
			if (winName.CompareTo("icon") == 0)
			{
				mIcon = new MWinImage();
				return mIcon;
			}
			else if (winName.CompareTo("btnBAUserDetail") == 0)
			{
				mbtnBAUserDetail = new CtrlBARankItemBtn();
				return mbtnBAUserDetail;
			}
			else if (winName.CompareTo("btnBAReplay") == 0)
			{
				mbtnBAReplay = new CtrlBABattleLogBtn();
				return mbtnBAReplay;
			}
			else if (winName.CompareTo("btnBARevenge") == 0)
			{
				mbtnBARevenge = new CtrlBABattleLogBtn();
				return mbtnBARevenge;
			}
			
			return base.CreateImage(winName);
		}
		
		public override MWindow CreateLabel(string winName)
		{
			if (winName.CompareTo("txtName") == 0)
			{
				mtxtName = new MWinLabel();
				return mtxtName;
			}
			else if (winName.CompareTo("txtResult") == 0)
			{
				mtxtResult = new MWinLabel();
				return mtxtResult;
			}
			else if (winName.CompareTo("txtTakenGMoney") == 0)
			{
				mtxtTakenGMoney = new MSmallTeamStatusLabel();
				return mtxtTakenGMoney;
			}
			else if (winName.CompareTo("txtTakenCash") == 0)
			{
				mtxtTakenCash = new MSmallTeamStatusLabel();
				return mtxtTakenCash;
			}
			else if (winName.CompareTo("txtTimePast") == 0)
			{
				mtxtTimePast = new MWinLabel();
				return mtxtTimePast;
			}
			
			return base.CreateLabel(winName);
		}
	}
	
	/// <summary>
	/// Vertical stack of log items that the scroll container moves.
	/// </summary>
	class CtrlBABattleLogList : MWinGroup {
		
		public CtrlBABattleLogList() {
		}
		
		/// <summary>
		/// Rebuilds the list from scratch, and bDef above 0 selects the defense presentation. Items
		/// are stacked with a scaled 5-unit gap: three items of height 100 sit at 0, 105 and 210,
		/// fHeight ends at 315, and the list height becomes 310 once the trailing gap is dropped.
		/// With no briefs, the width and height keep their previous values.
		/// </summary>
		public void SetItems(BattleArrayBattleLogBriefList logList, byte bDef) {
			
			// Resets the list's vertical offset to 0 before it is refilled.
			mRect.y = 0f;
			mChildren.Clear();
			
			float fHeight = 0f;
			foreach (BattleArrayBattleLogBrief info in logList.lBriefs)
			{
				CtrlBABattleLogItem item = new CtrlBABattleLogItem();
				
				if ( bDef > 0 ) {
					item.SetDefenseData(info);
				} else {
					item.SetAttackData(info);
				}
				
				mChildren.Add(item);
				item.mRect.y = fHeight;
				fHeight += item.mRect.height + GetScreenScale(5f);
			}
			
			if (mChildren.Count > 0)
			{
				mRect.width = mChildren[0].mRect.width;
				mRect.height = fHeight - GetScreenScale(5f);
			}
		}
	}
	
	/// <summary>
	/// Scroll control whose movable window is the log list, so scrolling moves the list.
	/// </summary>
	class CtrlBABattleLogListContainer : MWinVirticalScrollCtrl {
		
		CtrlBABattleLogList mLogList = null;
		
		public CtrlBABattleLogListContainer() {
			mLogList = new CtrlBABattleLogList();
			mMovableWin = mLogList;
			mChildren.Add(mLogList);
		}
		
		public void SetItems(BattleArrayBattleLogBriefList logList, byte bDef) {
			
			mLogList.SetItems(logList, bDef);
		}
	}
	
	
}
