/*
 * Runs the team formation card picker. In any active exchange mode it lists all inventory cards
 * and shows three panels: back button, leadership status and card detail. Picking a valid card
 * records it in the exchange context and marks the scene completed. Normally the exchange context
 * checks each pick; during the first-formation tutorial only one specific card id is accepted.
 * Whenever the focused card changes, the detail and leadership panels refresh to show the
 * leadership the team would use with that card.
 */
using UnityEngine;
using System.Collections.Generic;
using CSNetBase;
using MGUITweens;
using MGUIWindows;
using MGUIElements;
using MGUILayouts;
using MGUIHelpers;

public class TeamCardSelection : CardSelection
{
	protected DlgOperateCardLeadership mUILeadershipStatus;

	public TeamCardSelection()
	{
	}

	public override void OnPauseHideScene()
	{
		if (this.mUILeadershipStatus != null)
		{
			this.mUILeadershipStatus.MoveOut();
		}
		base.OnPauseHideScene();
	}

	public override void OnRestoreScene()
	{
		if (this.mUILeadershipStatus != null)
		{
			this.mUILeadershipStatus.MoveIn();
		}
		base.OnRestoreScene();
	}

	protected override void OnUpdateInvenCards()
	{
		// Battle-array mode refreshes formation markers; other modes only refresh list indices.
		if (MSceneData.Instance.mCardOpExchangeContext.EditMode == ECardExchangeMode.ECardExchange_BattleArray)
		{
			this.mInvenCards.UpdateFormationStatus();
		}
		else
		{
			this.mInvenCards.UpdateIdx();
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		List<long> list = new List<long>();
		// In None mode this method returns before building the list or any panel.
		if (MSceneData.Instance.mCardOpExchangeContext.EditMode == ECardExchangeMode.ECardExchange_None)
		{
			return;
		}
		foreach (long item in MSceneData.Instance.mDictCardInventory.Keys)
		{
			list.Add(item);
		}
		this.mInvenCards = new InventoryCardList(list);
		// Called directly so the initial list state follows the same mode rule.
		this.OnUpdateInvenCards();
		this.mUICardSelFunctions = new DlgCardOptionBackBtn(this.mBaseInfoMgr.BarHeight);
		this.mUICardSelFunctions.SetCallback(this);
		this.mUICardSelFunctions.MoveIn();
		this.mUILeadershipStatus = new DlgOperateCardLeadership(this.mBaseInfoMgr.BarHeight);
		this.mUILeadershipStatus.MoveIn();
		this.mUICardDetails = new DlgTeamCardDetail(this.mBaseInfoMgr.BarHeight, this.mUICardSelFunctions.Width);
		this.mUICardDetails.MoveIn();
		this.UpdateCardDetail();
	}

	protected override void OnCardPicked(long selCardSrl)
	{
		if (MSceneData.Instance.mCardOpExchangeContext.EditMode != ECardExchangeMode.ECardExchange_None)
		{
			// The tutorial path skips CheckExchangable and accepts only the card whose id is
			// InitCardId2. Any other card shows a recommendation message.
			if (this.mTutorial != null && MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation))
			{
				if (MSceneData.Instance.GetInvenCardId(selCardSrl) == MLDB.Instance.mCardBaseRule.InitCardId2)
				{
					MSceneData.Instance.mCardOpExchangeContext.EditSetExchangeCard(selCardSrl);
					this.mbCompleted = true;
				}
				else
				{
					this.mMigrator.ShowMsgByMsgID("ECard_Tutorial_Recommend_FirstMember");
				}
			}
			else
			{
				// On success the card is recorded and the scene completes. On failure a message
				// box shows the result and the picker stays open.
				ECardOpResult eCardOpResult = MSceneData.Instance.mCardOpExchangeContext.CheckExchangable(selCardSrl);
				if (eCardOpResult == ECardOpResult.ECardOp_Success)
				{
					MSceneData.Instance.mCardOpExchangeContext.EditSetExchangeCard(selCardSrl);
					this.mbCompleted = true;
				}
				else
				{
					this.mMigrator.ShowCardOpMsgBox(eCardOpResult);
				}
			}
		}
	}

	protected override void UpdateCardDetail()
	{
		// Runs only when the list flags a focus change. The flag is cleared at the end, so the
		// work happens once per change.
		if (this.mInvenCards != null && this.mInvenCards.mFocuseUpdated)
		{
			CardInfo invenCardInfo = MSceneData.Instance.GetInvenCardInfo(this.mInvenCards.mFocusedSrl);
			if (invenCardInfo != null)
			{
				this.mUICardDetails.SetData(invenCardInfo);
			}
			if (this.mUILeadershipStatus != null)
			{
				uint teamMaxLeadership = MSceneData.Instance.GetTeamMaxLeadership();
				// Worked example: used leadership 20 and a focused card costing 5 that is not in
				// the edit formation gives 25, shown against the team maximum. If the card is
				// already in the edit formation, nothing is added and 20 is shown.
				uint num = MSceneData.Instance.mCardOpExchangeContext.GetUsedLeadership();
				if (!MSceneData.Instance.mCardOpExchangeContext.IsInEditFormation(this.mInvenCards.mFocusedSrl))
				{
					num += MSceneData.Instance.GetCardLeadership(this.mInvenCards.mFocusedSrl);
				}
				this.mUILeadershipStatus.SetLeaderShip(num, teamMaxLeadership);
			}
			this.mInvenCards.mFocuseUpdated = false;
		}
	}

	protected override bool OnDrawGUI()
	{
		if (this.mUILeadershipStatus != null)
		{
			this.mUILeadershipStatus.OnDraw();
		}
		base.OnDrawGUI();
		// Returns false whatever the base draw returns.
		return false;
	}

	protected override void OnInput()
	{
		// The leadership panel receives input before the base handler.
		if (this.mUILeadershipStatus != null)
		{
			this.mUILeadershipStatus.OnInput();
		}
		base.OnInput();
	}
}
