/*
 * Runs the card-strengthening scene, where the player spends one item on a base card. It shows a
 * back button, the base card's content view and a list of strengthening items. Clicking an item
 * opens a use dialog; confirming it sends a strengthen request and puts the migrator into its wait
 * state. The reply arrives in CardStrengthenAck through the stub registered in OnAwake. A
 * successful reply consumes the item locally, stores the updated card, rebuilds the panels and may
 * show a success popup. An optional tutorial component is advanced at these steps and, while
 * present, takes over input during drawing.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUITweens;
using MGUIWindows;
using MGUIElements;
using MGUILayouts;
using MGUIHelpers;
using CSNetBase;
using MGameDefines;

public class StrengthenOperation : BaseSceneComponent, ICardStrengthenStub
{
	/// <summary>
	/// Routes strengthen replies back to this object. It is added to the network manager in OnAwake
	/// and removed in OnSceneDestroy.
	/// </summary>
	private GameCardStrengthenStub mNetStubCardStrengthen;

	public float mVerticalMargin;

	public bool mbCompleted;

	/// <summary>
	/// Serial of the card whose data ResetUIData shows. The request itself uses the composite
	/// context's BaseCardSrl, not this field.
	/// </summary>
	public long mBaseCardSrl;

	private DlgStrengthenContent mUIStrengthenContent;

	private DlgCardStrengthenMaterial mUIStrengthenMat;

	private DlgCardOptionBackBtn mUIBackBtn;

	/// <summary>
	/// Non-null while the item-use dialog is open. It then gets all input, and it is cleared on
	/// use, on cancel and when the scene is paused.
	/// </summary>
	private ItemUseMsgbox mUIItemUseMsgbox;

	private DlgCardStrengthSuccess mUICardStrengthSuccess;

	/// <summary>
	/// Set only in OnStart, during the first-strengthen tutorial step.
	/// </summary>
	private Tutorial1 mTutorial;

	public StrengthenOperation()
	{
	}

	public override void OnPauseHideScene()
	{
		if (this.mUIStrengthenContent != null)
		{
			this.mUIStrengthenContent.MoveOut();
		}
		if (this.mUIStrengthenMat != null)
		{
			this.mUIStrengthenMat.MoveOut();
		}
		if (this.mUIBackBtn != null)
		{
			this.mUIBackBtn.MoveOut();
		}
		if (this.mUIItemUseMsgbox != null)
		{
			this.mUIItemUseMsgbox = null;
		}
		base.OnPauseHideScene();
	}

	public override void OnRestoreScene()
	{
		if (this.mUIStrengthenContent != null)
		{
			this.mUIStrengthenContent.MoveIn();
		}
		if (this.mUIStrengthenMat != null)
		{
			this.mUIStrengthenMat.MoveIn();
		}
		if (this.mUIBackBtn != null)
		{
			this.mUIBackBtn.MoveIn();
		}
		base.OnRestoreScene();
	}

	public override bool OnClicked(string winName, long param)
	{
		this.mSoundMgr.PlaySound("btn_click", false);
		if (winName == "btnBack")
		{
			this.mbCompleted = true;
		}
		else if (winName == "CardStrengthenMatItem")
		{
			// For material items, param carries the item id. An item with no stock is ignored, and
			// the click is consumed without reaching the base handler.
			uint num = (uint)param;
			if (MSceneData.Instance.GetInvenItemCount(num) <= 0u)
			{
				return true;
			}
			// The dialog always offers a single unit of the item.
			ItemBase item = new ItemBase
			{
				nItemID = num,
				nItemCount = 1u
			};
			this.mUIItemUseMsgbox = new ItemUseMsgbox(item, false);
			this.mUIItemUseMsgbox.SetCallback(this);
			if (this.mTutorial != null)
			{
				this.mTutorial.NextStep(this.mUIItemUseMsgbox.mUseItemDetail.mbtnItemUseBuy, null, false);
			}
		}
		else if (winName == "btnItemUse")
		{
			uint nItemId = (uint)param;
			// A request is sent only when no wait is pending, the context is in strengthen mode
			// and its base card serial is above zero. Otherwise the dialog just closes.
			if (!this.mMigrator.IsSystemWait && MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_Strengthen && MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl > 0L)
			{
				NetworkManager.Instance.CardStrengthenReq(MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl, nItemId);
				this.mMigrator.SystemWait();
			}
			this.mUIItemUseMsgbox = null;
			if (this.mTutorial != null)
			{
				this.mTutorial.CleanUp();
			}
		}
		else
		{
			// The buy button is consumed here and does nothing further.
			if (winName == "btnItemBuy")
			{
				return true;
			}
			if (winName == "btnItemUseCancel")
			{
				this.mUIItemUseMsgbox = null;
			}
		}
		// The back button and any other name fall through to the base handler.
		return base.OnClicked(winName, param);
	}

	public void CardStrengthenAck(int nResult, uint nItemId, CardInfo cardStrengthened)
	{
		// The wait state is released first, so it ends on both success and failure.
		this.mMigrator.SystemDone();
		if (nResult == 0)
		{
			ItemData itemData = default(ItemData);
			// If no item data is found, even a success result leaves the inventory and UI
			// unchanged.
			if (MLDB.Instance.GetItemData(nItemId, ref itemData))
			{
				MSceneData.Instance.UsedInvenItem(nItemId, 1u);
				// The updated card replaces an existing inventory entry only; it is never inserted
				// as a new one.
				if (MSceneData.Instance.mDictCardInventory.ContainsKey(cardStrengthened.nCardSrl))
				{
					MSceneData.Instance.mDictCardInventory[cardStrengthened.nCardSrl] = cardStrengthened;
				}
				// Panels are rebuilt from the updated inventory before AddEffect fills strRecName
				// and strEffect. The popup appears only when both are non-empty.
				this.ResetUIData();
				string strRecName = string.Empty;
				string strEffect = string.Empty;
				this.mUIStrengthenContent.mCardDetail.AddEffect(itemData, ref strRecName, ref strEffect);
				if (strRecName != string.Empty && strEffect != string.Empty)
				{
					this.mUICardStrengthSuccess = new DlgCardStrengthSuccess(this.mBaseInfoMgr.BarHeight);
					this.mUICardStrengthSuccess.SetContent(strRecName, strEffect);
					this.mUICardStrengthSuccess.MoveIn();
				}
				this.mSoundMgr.PlaySound("cardlvup_sparkle", false);
				if (this.mTutorial != null)
				{
					this.mTutorial.NextStep(this.mUIBackBtn.mBackBtn, null, false);
				}
			}
		}
		else
		{
			// A nonzero result is treated as a network error code.
			this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	/// <summary>
	/// Refreshes the strengthen card and detail view from inventory for mBaseCardSrl, skipping them
	/// if the card is missing. It then reloads the material list and sets its callback again after
	/// ResetItems.
	/// </summary>
	private void ResetUIData()
	{
		Dictionary<uint, ItemBase> dictionary = null;
		CardBase invenCardBase = MSceneData.Instance.GetInvenCardBase(this.mBaseCardSrl);
		if (invenCardBase != null)
		{
			this.mUIStrengthenContent.mStrengthenCard.SetData(this.mBaseCardSrl, invenCardBase);
			CardInfo invenCardInfo = MSceneData.Instance.GetInvenCardInfo(this.mBaseCardSrl);
			if (invenCardInfo != null)
			{
				this.mUIStrengthenContent.mCardDetail.SetData(invenCardInfo);
			}
		}
		dictionary = MSceneData.Instance.GetStrengthenItemList();
		this.mUIStrengthenMat.ResetItems(dictionary);
		this.mUIStrengthenMat.SetCallback(this);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.mNetStubCardStrengthen = new GameCardStrengthenStub(this);
		NetworkManager.Instance.AddStub(this.mNetStubCardStrengthen);
	}

	protected override void OnSceneDestroy()
	{
		base.OnSceneDestroy();
		NetworkManager.Instance.RemoveStub(this.mNetStubCardStrengthen);
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.mUIBackBtn = new DlgCardOptionBackBtn(this.mVerticalMargin);
		this.mUIBackBtn.SetCallback(this);
		this.mUIBackBtn.MoveIn();
		this.mUIStrengthenContent = new DlgStrengthenContent(this.mVerticalMargin);
		this.mUIStrengthenContent.SetCallback(this);
		this.mUIStrengthenContent.MoveIn();
		this.mUIStrengthenMat = new DlgCardStrengthenMaterial(this.mVerticalMargin, this.mUIBackBtn.Width);
		this.mUIStrengthenMat.SetCallback(this);
		this.mUIStrengthenMat.MoveIn();
		this.ResetUIData();
		// The tutorial component is fetched only during this step, and it starts by pointing at
		// the first material item.
		if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd))
		{
			this.mTutorial = (base.gameObject.GetComponent("Tutorial1") as Tutorial1);
			if (this.mTutorial != null)
			{
				this.mTutorial.NextStep(this.mUIStrengthenMat.GetFirstItem(), null, false);
			}
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override bool OnDrawGUI()
	{
		if (this.mUIBackBtn != null)
		{
			this.mUIBackBtn.OnDraw();
		}
		if (this.mUIStrengthenContent != null)
		{
			this.mUIStrengthenContent.OnDraw();
		}
		if (this.mUIStrengthenMat != null)
		{
			this.mUIStrengthenMat.OnDraw();
		}
		if (this.mUIItemUseMsgbox != null)
		{
			this.mUIItemUseMsgbox.OnDraw();
		}
		// The GUI manager draws after the panels and dialog but before the success popup. The
		// popup is dropped once it is no longer alive.
		MGUIManager.Instance.OnDraw();
		if (this.mUICardStrengthSuccess != null)
		{
			this.mUICardStrengthSuccess.OnDraw();
			if (!this.mUICardStrengthSuccess.IsAlive())
			{
				this.mUICardStrengthSuccess = null;
			}
		}
		// With a tutorial present, the tutorial handles input here and the method returns true, so
		// the base draw is skipped.
		if (this.mTutorial != null)
		{
			this.mTutorial.OnDrawGUI();
			this.mTutorial.OnInput();
			return true;
		}
		return base.OnDrawGUI();
	}

	protected override void OnInput()
	{
		// An open dialog takes all input, so the panels beneath get none that frame.
		if (this.mUIItemUseMsgbox != null)
		{
			this.mUIItemUseMsgbox.OnInput();
			return;
		}
		if (this.mUIBackBtn != null)
		{
			this.mUIBackBtn.OnInput();
		}
		if (this.mUIStrengthenMat != null)
		{
			this.mUIStrengthenMat.OnInput();
		}
		base.OnInput();
	}
}
