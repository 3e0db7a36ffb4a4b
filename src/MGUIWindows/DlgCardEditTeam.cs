/*
 * Builds the formation views of battle-array bases. CtrlBACardFormationContainer scrolls a
 * CtrlBACardFormationList, which creates one CtrlBattleArrayCardFormation per base. Each of these
 * holds a CtrlUICardFormation with total labels and a row of five CtrlBABaseCard slots. Data flows
 * from ResetItems through SetData to ResetCardList, and the base serial and visit flag travel with
 * it, so a slot click reports either its slot index (editing) or its card serial (visiting).
 * DlgBACardFormationAll wraps the container in a slide-in panel in edit mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows {
	/// <summary>
	/// One card slot in a base's row of five.
	/// </summary>
	public class CtrlBABaseCard : CtrlCardSmall
	{
		public long mnCardSrl = 0L;
		
		public long mnBaseSrl = 0L;
		
		public bool mbVisit = false;
		
		/// <summary>
		/// Slot position from 0 to 4, fixed at construction by CtrlBABaseCardList.
		/// </summary>
		protected int mnEditIdx = 0;
		
		public CtrlBABaseCard(int nEditIdx)
		{
			mnEditIdx = nEditIdx;
		}
		
		/// <summary>
		/// With a callback in edit mode, the click first records the base being edited in the
		/// exchange context and then reports the slot index, so the handler can tell which base the
		/// slot belongs to. In visit mode it reports the card serial instead. The base click
		/// handling runs only when no callback is set.
		/// </summary>
		public override void OnClick()
		{
			if (mCallback != null)
			{
				if (!mbVisit)
				{
					MSceneData.Instance.mCardOpExchangeContext.SetBAEditBaseSrl(mnBaseSrl);
					mCallback.OnClicked("CtrlBABaseCard", mnEditIdx);
				}
				else
				{
					mCallback.OnClicked("CtrlBABaseCard", mnCardSrl);
				}
				return;
			}
			
			base.OnClick();
		}
	}
	
	public class CtrlBABaseCardList : MWinGroup
	{
		List<CtrlBABaseCard> mListBABaseCard = new List<CtrlBABaseCard>();
		
		public CtrlBABaseCardList()
		{
			float fPosX = 0f;
			// Creates exactly five slots in a row with a scaled 3-unit gap; ResetCardList indexes
			// into these five.
			for (int nIdx = 0; nIdx < 5; nIdx++)
			{
				CtrlBABaseCard card = new CtrlBABaseCard(nIdx);
				card.mRect.x = fPosX;
				
				mListBABaseCard.Add(card);
				mChildren.Add(card);
				
				fPosX += card.mRect.width + GetScreenScale(3f);
			}
		}
		
		/// <summary>
		/// Fills slots from the first five serials of lFormation and clears the rest. For example,
		/// three serials fill slots 0 to 2 and reset slots 3 and 4 to serial 0 with no card;
		/// serials past the fifth are ignored.
		/// </summary>
		public void ResetCardList(long nBaseSrl, List<long> lFormation, bool bVisit)
		{
			int nCount = 0;
			foreach (long nCardSrl in lFormation)
			{
				if (nCount >= 5)
					break;
				
				CtrlBABaseCard card = mListBABaseCard[nCount];
				card.mnBaseSrl = nBaseSrl;
				card.mnCardSrl = nCardSrl;
				card.mbVisit = bVisit;
				
				// Card data comes from the player's own inventory first, then from the rival's. A
				// serial found in neither shows an empty card, although mnCardSrl keeps the
				// serial.
				if (MSceneData.Instance.mDictBACardInventory.ContainsKey(nCardSrl))
					card.ResetInfo(MSceneData.Instance.mDictBACardInventory[nCardSrl]);
				else if (MSceneData.Instance.mRivalCardBAInven.ContainsKey(nCardSrl))
					card.ResetInfo(MSceneData.Instance.mRivalCardBAInven[nCardSrl]);
				else
					card.ResetInfo(null);
				
				nCount++;
			}
			
			// Leftover slots still get the base serial and visit flag, so clicking an empty slot
			// in edit mode still identifies its base.
			for (int nIdx = nCount; nIdx < mListBABaseCard.Count; nIdx++)
			{
				mListBABaseCard[nIdx].mnBaseSrl = nBaseSrl;
				mListBABaseCard[nIdx].mnCardSrl = 0L;
				mListBABaseCard[nIdx].mbVisit = bVisit;
				mListBABaseCard[nIdx].ResetInfo(null);
			}
		}
		
		public MWindow GetFirstSlot()
		{
			if (mListBABaseCard.Count > 0)
				return mListBABaseCard[0];
			
			return null;
		}
	}
	
	public class CtrlUICardFormation : MWindowGameCtrl
	{
		protected MSmallTeamStatusLabel mtxtOverall = null, mtxtHP = null, mtxtAtk = null, mtxtDef = null;
		
		protected CtrlBABaseCardList mCardList = null;
		
		public CtrlUICardFormation()
		{
			Load("WindowLayouts/UICardFormation");
		}
		
		/// <summary>
		/// Computes the totals from the formation list first, then refreshes the card row from the
		/// same list.
		/// </summary>
		public void SetData(long nBaseSrl, List<long> lFormation, bool bVisit)
		{
			MGameDefines.CardFormationOverall overall = MSceneData.Instance.CalcFormationOverall(lFormation);
			
			mtxtOverall.SetText(overall.Overall.ToString());
			mtxtHP.SetText(overall.HP.ToString());
			mtxtAtk.SetText(overall.Atk.ToString());
			mtxtDef.SetText(overall.Def.ToString());
			
			mCardList.ResetCardList(nBaseSrl, lFormation, bVisit);
		}
		
		public override MWindow CreateLabel(string winName)
		{
			if (winName.CompareTo("txtOverall") == 0)
			{
				mtxtOverall = new MSmallTeamStatusLabel();
				return mtxtOverall;
			}
			else if (winName.CompareTo("txtHP") == 0)
			{
				mtxtHP = new MSmallTeamStatusLabel();
				return mtxtHP;
			}
			else if (winName.CompareTo("txtAtk") == 0)
			{
				mtxtAtk = new MSmallTeamStatusLabel();
				return mtxtAtk;
			}
			else if (winName.CompareTo("txtDef") == 0)
			{
				mtxtDef = new MSmallTeamStatusLabel();
				return mtxtDef;
			}
			
			return base.CreateLabel(winName);
		}
		
		public override MWindow CreateGroup(string winName)
		{
			if (winName.CompareTo("CardList") == 0)
			{
				mCardList = new CtrlBABaseCardList();
				return mCardList;
			}
			
			return base.CreateGroup(winName);
		}
		
		public MWindow GetFirstSlot()
		{
			return mCardList.GetFirstSlot();
		}
	}
	
	public class CtrlBattleArrayCardFormation : MWindowGameCtrl
	{
		MWinImage mMapIcon = null;
		
		BABaseNameTag mimgBaseNameTag = null;
		
		protected CtrlUICardFormation mDefFormation = null;
		
		/// <summary>
		/// Stored by SetData so that UpdateCards can refresh only the cards without needing the
		/// base info again.
		/// </summary>
		protected long mnBaseSrl = 0L;
		
		protected bool mbVisit = false;
		
		public CtrlBattleArrayCardFormation()
		{
			Load("WindowLayouts/BattleArrayCardFormation");
		}
		
		/// <summary>
		/// Must run before UpdateCards. It sets the map icon, the base name tag and the defence
		/// formation.
		/// </summary>
		public void SetData(BattleArrayBaseInfo baBaseInfo, bool bVisit)
		{
			mnBaseSrl = baBaseInfo.nSrl;
			mbVisit = bVisit;
			
			mMapIcon.InitImage(baBaseInfo.IconGroup, baBaseInfo.IconElement);
			mimgBaseNameTag.SetName(baBaseInfo.BaseType);
			
			mDefFormation.SetData(mnBaseSrl, baBaseInfo.lDefFormation, bVisit);
		}
		
		public void UpdateCards(List<long> lFormation)
		{
			mDefFormation.SetData(mnBaseSrl, lFormation, mbVisit);
		}
		
		public override MWindow CreateImage(string winName)
		{
			if (winName.CompareTo("mapicon") == 0)
			{
				mMapIcon = new MWinImage();
				return mMapIcon;
			}
			else if (winName.CompareTo("imgBaseNameTag") == 0)
			{
				mimgBaseNameTag = new BABaseNameTag();
				return mimgBaseNameTag;
			}
			
			return base.CreateImage(winName);
		}
		
		public override MWindow CreateGroup(string winName)
		{
			if (winName.CompareTo("UICardFormation") == 0)
			{
				mDefFormation = new CtrlUICardFormation();
				return mDefFormation;
			}
			
			return base.CreateGroup(winName);
		}
		
		public MWindow GetFirstSlot()
		{
			return mDefFormation.GetFirstSlot();
		}
	}
	
	/// <summary>
	/// Vertical stack of per-base formation views, indexed by base serial.
	/// </summary>
	class CtrlBACardFormationList : MWinGroup
	{
		public Dictionary<long, CtrlBattleArrayCardFormation> mDictItem = new Dictionary<long, CtrlBattleArrayCardFormation>();
		
		public CtrlBACardFormationList()
		{
		}
		
		/// <summary>
		/// Rebuilds everything: it clears the children and the index, then stacks one view per base
		/// with a scaled 5-unit gap. The list takes the first item's width and the total height
		/// minus the last gap. Repeated base serials make Dictionary.Add throw, and with no bases
		/// the size is left unchanged.
		/// </summary>
		public void ResetItems(BattleArrayUserInfo userinfo, bool bVisit)
		{
			mChildren.Clear();
			mDictItem.Clear();
			
			float fHeight = 0f;
			foreach (BattleArrayBaseInfo info in userinfo.lBaseInfo)
			{
				CtrlBattleArrayCardFormation item = new CtrlBattleArrayCardFormation();
				item.SetData(info, bVisit);
				
				mDictItem.Add(info.nSrl, item);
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
		
		/// <summary>
		/// Refreshes the cards of one existing base; an unknown serial is ignored.
		/// </summary>
		public void ResetItems(long nBaseSrl, List<long> lFormation)
		{
			if (mDictItem.ContainsKey(nBaseSrl))
			{
				mDictItem[nBaseSrl].UpdateCards(lFormation);
			}
		}
		
		/// <summary>
		/// Returns the first slot of the first view the dictionary enumerates, or null when there
		/// are no views.
		/// </summary>
		public MWindow GetFirstSlot()
		{
			foreach (CtrlBattleArrayCardFormation item in mDictItem.Values)
			{
				return item.GetFirstSlot();
			}
			
			return null;
		}
	}
	
	public class CtrlBACardFormationContainer : MWinVirticalScrollCtrl
	{
		CtrlBACardFormationList mFormationList = null;
		
		public CtrlBACardFormationContainer()
		{
			mFormationList = new CtrlBACardFormationList();
			mMovableWin = mFormationList;
			mChildren.Add(mFormationList);
		}
		
		public void ResetItems(BattleArrayUserInfo userinfo, bool bVisit)
		{
			mFormationList.ResetItems(userinfo, bVisit);
			// Re-applies the current screen position now that the list holds newly created items.
			SetScreenPos(ScreenPos);
		}
		
		public MWindow GetFirstSlot()
		{
			return mFormationList.GetFirstSlot();
		}
	}
	
	/// <summary>
	/// Uses the same layout and slide-in placement as DlgBACardFormationView, but without the note
	/// label or outside-click handling, and it shows the formations in edit mode.
	/// </summary>
	public class DlgBACardFormationAll : HorizontalMovablePanel
	{
		protected CtrlBACardFormationContainer mBAFormationContainer = null;
		
		public DlgBACardFormationAll(float VerticalMargin) {
			
			Load("WindowLayouts/BattleArrayCardFormationAll");
			
			mFixedPosX = (Screen.width - mRect.width)/2;
			mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height)/2;
			mHidePosX = -mRect.width;
			mAnimTime = 0.2f;

			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
		}
		
		public void SetItem(BattleArrayUserInfo userinfo)
		{
			// Passing false selects edit mode, so slot clicks report slot indices.
			mBAFormationContainer.ResetItems(userinfo, false);
		}
		
		public MWindow GetFirstSlot()
		{
			return mBAFormationContainer.GetFirstSlot();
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
	}
}
