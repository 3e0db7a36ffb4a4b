/*
 * Runs the card-selling scene on top of the shared card selection base. When the sale context is
 * in an active mode, it lists every inventory card and shows three panels: back button, sale price
 * and card detail. Picking a card toggles it in or out of the sale set. After each pick, the sale
 * context decides whether the function panel is enabled and supplies the price shown. The price
 * panel moves out and back in with the scene and is drawn before the base GUI.
 */
using UnityEngine;
using System.Collections.Generic;
using CSNetBase;
using MGUITweens;
using MGUIWindows;
using MGUIElements;
using MGUILayouts;
using MGUIHelpers;

public class SellCardSelection : CardSelection
{
	protected DlgOperateCardSalePrice mUISalePrice;

	public SellCardSelection()
	{
	}

	public override void OnPauseHideScene()
	{
		if (this.mUISalePrice != null)
		{
			this.mUISalePrice.MoveOut();
		}
		base.OnPauseHideScene();
	}

	public override void OnRestoreScene()
	{
		if (this.mUISalePrice != null)
		{
			this.mUISalePrice.MoveIn();
		}
		base.OnRestoreScene();
	}

	protected override void OnUpdateInvenCards()
	{
		this.mInvenCards.UpdateFormationStatus();
	}

	protected override void OnStart()
	{
		base.OnStart();
		List<long> list = new List<long>();
		// With no sell mode set, this method returns before building the card list or any panel,
		// so mUISalePrice stays null; the null checks elsewhere cover that case.
		if (MSceneData.Instance.mCardOpSale.EditMode == ECardSellMode.ECardSell_None)
		{
			return;
		}
		foreach (long item in MSceneData.Instance.mDictCardInventory.Keys)
		{
			list.Add(item);
		}
		this.mInvenCards = new InventoryCardList(list);
		this.mInvenCards.UpdateFormationStatus();
		this.mUICardSelFunctions = new DlgCardOptionBackBtn(this.mBaseInfoMgr.BarHeight);
		this.mUICardSelFunctions.SetCallback(this);
		this.mUICardSelFunctions.MoveIn();
		this.mUISalePrice = new DlgOperateCardSalePrice(this.mBaseInfoMgr.BarHeight);
		this.mUISalePrice.SetPrice(MSceneData.Instance.mCardOpSale.GetSellPrice());
		this.mUISalePrice.MoveIn();
		this.mUICardDetails = new DlgTeamCardDetail(this.mBaseInfoMgr.BarHeight, this.mUICardSelFunctions.Width);
		this.mUICardDetails.MoveIn();
		this.UpdateCardDetail();
	}

	protected override void OnCardPicked(long selCardSrl)
	{
		if (MSceneData.Instance.mCardOpSale.EditMode == ECardSellMode.ECardSell_PickSellCard)
		{
			// A card that is already selected is removed from the sale. The list mark is cleared
			// only if the sale context confirms the removal, which keeps the list and the context
			// in step.
			if (this.mInvenCards.IsSelected(selCardSrl))
			{
				if (MSceneData.Instance.mCardOpSale.RemoveSellCard(selCardSrl))
				{
					this.mInvenCards.SelectCard(selCardSrl, false);
				}
			}
			else
			{
				// An unselected card is offered to the sale context. On any result other than
				// success the card stays unmarked and a message box shows the result.
				ECardOpResult eCardOpResult = MSceneData.Instance.mCardOpSale.AddSellCard(selCardSrl);
				if (eCardOpResult == ECardOpResult.ECardOp_Success)
				{
					this.mInvenCards.SelectCard(selCardSrl, true);
				}
				else
				{
					this.mMigrator.ShowCardOpMsgBox(eCardOpResult);
				}
			}
			if (MSceneData.Instance.mCardOpSale.HasCellSelected())
			{
				this.mUICardSelFunctions.UpdateStatus(true);
			}
			else
			{
				this.mUICardSelFunctions.UpdateStatus(false);
			}
			if (this.mUISalePrice != null)
			{
				this.mUISalePrice.SetPrice(MSceneData.Instance.mCardOpSale.GetSellPrice());
			}
		}
	}

	protected override bool OnDrawGUI()
	{
		if (this.mUISalePrice != null)
		{
			this.mUISalePrice.OnDraw();
		}
		base.OnDrawGUI();
		// Returns false whatever the base draw returns.
		return false;
	}
}
