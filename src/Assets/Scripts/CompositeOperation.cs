/*
 * Runs the card composite screen: it shows the base card, the sub-operation buttons and a back
 * button, and hands the screen to child components added to the same GameObject (card selection,
 * strengthen, enhance and upgrade effects). Clicks go through OnClicked, which reads and advances
 * the edit mode held in the shared MSceneData.Instance.mCardOpCompositeContext and sends enhance,
 * upgrade or skill update requests. Server answers come back through the registered
 * GameCardOperationStub into the Ack methods, which update the inventory dictionaries, start an
 * effect component and clear the wait status. Each frame OnUpdate polls the children through
 * UpdateSubOps; a finished child is destroyed and the dialogs are rebuilt for the current edit
 * mode. The stub is registered in OnAwake and removed in OnSceneDestroy, which also resets the
 * shared context.
 */
using UnityEngine;

using System.Collections.Generic;

using System.Xml.Serialization;

using CSNetBase;
using MGUIElements;
using MGUIWindows;
using ResolutionLib;
using MGameManager;
using MGameWindow;
using MGameDefines;

public class CompositeOperation : BaseSceneComponent, ICardOperationStub
{
	/// <summary>
	/// Built around this component so acks call back into it; registered with NetworkManager in
	/// OnAwake and removed in OnSceneDestroy.
	/// </summary>
	private GameCardOperationStub mNetStubCardOp;

	/// <summary>
	/// The server request still outstanding; anything but None blocks new enhance, upgrade and
	/// skill update requests until the matching ack sets it back to None, whether the ack reports
	/// success or an error.
	/// </summary>
	private enum EWaitServerStatus
	{
		EWaitServer_None = 0,
		EWaitServer_Enhance = 1,
		EWaitServer_Upgrade = 2,
		EWaitServer_SkillUpdate = 3,
	}
	private EWaitServerStatus mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
	/// <summary>
	/// Passed to every dialog and to StrengthenOperation so the whole layout shares one vertical
	/// offset.
	/// </summary>
	public float mVerticalMargin = 0.0f;
	/// <summary>
	/// Set by the back button when not in upgrade mode; this class only writes it.
	/// </summary>
	public bool mbCompleted = false;

	/// <summary>
	/// Child components that exist only while their step runs; non-null means that step is active,
	/// and UpdateSubOps or OnPauseHideScene destroys and clears each one when it ends.
	/// </summary>
	private CompositeCardSelection mCardSelection = null;
	private StrengthenOperation mStrengthen = null;
	private CardEnhanceEffect mEnhanceEffect = null;
	private CardUpgradeEffect mUpgradeEffect = null;

	/// <summary>
	/// Asks the next OnUpdate to redraw the material list and cost; set after a gold top-up or a
	/// material removal.
	/// </summary>
	private bool mbUpdateView = false;

	private DlgCompositeOperationContent mUICompositeOperationContent = null;
	private DlgCompositeOpMainCard mUICompositeOpMainCard = null;
	private DlgCardOptionBackBtn mUIBackBtn = null;
	/// <summary>
	/// Non-null while the skill update dialog is open; it then takes all input, and the next click
	/// that no named button matches is passed to it.
	/// </summary>
	private DlgCardSkillUpdate mUISkillUpdateModal = null;

	/// <summary>
	/// The large card in the main-card slot; serial 0 means no base is picked yet. Cleaned up in
	/// OnSceneDestroy.
	/// </summary>
	private InventoryCard mMainCard = null;

	/// <summary>
	/// Only looked up in OnStart when a card tutorial step is active; while it exists OnDrawGUI
	/// skips the base draw.
	/// </summary>
	private Tutorial1 mTutorial = null;

	/// <summary>
	/// Hides every dialog and sub-operation; a running enhance or upgrade effect is ended at once
	/// with mbPauseHide set, so RestoreContent rebuilds the data but leaves the dialogs hidden. The
	/// skill dialog is dropped rather than hidden.
	/// </summary>
	public override void OnPauseHideScene()
	{
		if (mUICompositeOperationContent != null)
		{
			mUICompositeOperationContent.MoveOut();
		}
		if (mUICompositeOpMainCard != null)
		{
			mUICompositeOpMainCard.MoveOut();
		}
		if (mUIBackBtn != null)
		{
			mUIBackBtn.MoveOut();
		}
        if (mUISkillUpdateModal != null)
        {
            mUISkillUpdateModal = null;
        }
		
		if (mCardSelection != null)
		{
			mCardSelection.PauseHideScene();
		}
		if (mStrengthen != null)
		{
			mStrengthen.PauseHideScene();
		}
		if (mEnhanceEffect != null)
		{
			mbPauseHide = true;
			OnEnhanceEffectEnd();
		}
		if (mUpgradeEffect != null)
		{
			mbPauseHide = true;
			OnUpgradeEffectEnd();
		}

		base.OnPauseHideScene();
	}

	/// <summary>
	/// Restores one layer only: an active card selection, else an active strengthen step, else this
	/// scene's own dialogs, since the dialogs stay out while a sub-operation owns the screen.
	/// </summary>
	public override void OnRestoreScene()
	{
		if (mCardSelection != null)
		{
			mCardSelection.RestoreScene();
		}
		else if (mStrengthen != null)
		{
			mStrengthen.RestoreScene();
		}
		else
		{
			if (mUICompositeOperationContent != null)
			{
				mUICompositeOperationContent.MoveIn();
			}
			if (mUICompositeOpMainCard != null)
			{
				mUICompositeOpMainCard.MoveIn();
			}
			if (mUIBackBtn != null)
			{
				mUIBackBtn.MoveIn();
			}
		}
		base.OnRestoreScene();
	}

	/// <summary>
	/// Only marks the view dirty; OnUpdate redoes the cost line so its shortage flag follows the
	/// new balance.
	/// </summary>
	public void OnGMoneyAdded()
	{
		mbUpdateView = true;
	}

	/// <summary>
	/// Dispatches on the clicked window name. Every click plays the sound and is then passed to the
	/// base class, whichever branch ran.
	/// </summary>
	public override bool OnClicked(string winName, long param)
	{
		mSoundMgr.PlaySound("btn_click", false);

		if (winName == "btnBack")
		{
			// In upgrade mode, back returns to the base view instead of leaving the screen.
			if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_Upgrade)
			{
				MSceneData.Instance.mCardOpCompositeContext.BackStart();
				RestoreContent();
			}
			else
			{
				mbCompleted = true;
			}
		}
		else if(winName == "CardSlot")
		{
			// Picking a base card: the selection component takes over, and the three dialogs slide
			// out until UpdateSubOps sees it complete.
			mCardSelection = gameObject.AddComponent("CompositeCardSelection") as CompositeCardSelection;

			MSceneData.Instance.mCardOpCompositeContext.Start();

			mUICompositeOperationContent.MoveOut();
			mUICompositeOpMainCard.MoveOut();
			mUIBackBtn.MoveOut();
		}
		else if(winName == "LvUpBtn")
		{
			if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
			{
				// The base must pass the enhance check first; otherwise the result code is shown
				// and the mode stays as it was.
				ECardOpResult ret = MSceneData.Instance.mCardOpCompositeContext.CheckBaseForEnhance();
				if (ret == ECardOpResult.ECardOp_Success)
				{
					mCardSelection = gameObject.AddComponent("CompositeCardSelection") as CompositeCardSelection;

					mUICompositeOperationContent.MoveOut();
					mUICompositeOpMainCard.MoveOut();
					mUIBackBtn.MoveOut();

					MSceneData.Instance.mCardOpCompositeContext.PickMaterial();
				}
				else
				{
					mMigrator.ShowCardOpMsgBox(ret);
				}
			}
			else
			{
				mMigrator.ShowMsgByMsgID("CompositeOperation_pickbase_for_enhance");
			}
		}
		else if(winName == "StrengthBtn")
		{
			if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
			{
				// StrengthenOperation gets the layout margin and the current base serial before
				// the context switches to strengthen mode.
				mStrengthen = gameObject.AddComponent("StrengthenOperation") as StrengthenOperation;

				mStrengthen.mVerticalMargin = mVerticalMargin;
				mStrengthen.mBaseCardSrl = MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl;

				mUICompositeOperationContent.MoveOut();
				mUICompositeOpMainCard.MoveOut();
				mUIBackBtn.MoveOut();

				MSceneData.Instance.mCardOpCompositeContext.Strengthen();
			}
			else
			{
				mMigrator.ShowMsgByMsgID("CompositeOperation_pickbase_for_strength");
			}
		}
		else if(winName == "UpgradeBtn")
		{
			if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
			{
				// Only the content dialog moves out; once it has fully hidden, UpdateSubOps sees
				// upgrade mode and fills in the upgrade materials.
				mUICompositeOperationContent.MoveOut();

				MSceneData.Instance.mCardOpCompositeContext.Upgrade();
			}
			else
			{
				mMigrator.ShowMsgByMsgID("CompositeOperation_pickbase_for_upgrade");
			}
		}
		else if(winName == "CardUpgradeBaseMaterial")
		{
			if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_Upgrade)
			{
				mCardSelection = gameObject.AddComponent("CompositeCardSelection") as CompositeCardSelection;

				mUICompositeOperationContent.MoveOut();
				mUICompositeOpMainCard.MoveOut();
				mUIBackBtn.MoveOut();

				MSceneData.Instance.mCardOpCompositeContext.PickUpgradeBase();
			}
		}
		else if(winName == "EnhanceCard")
		{
			// A selected material is removed on click, but only while no request is pending, so
			// the list cannot change under an enhance in flight.
			if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickMaterial &&
				MSceneData.Instance.mCardOpCompositeContext.HasMaterialSelected() &&
				mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
			{
				MSceneData.Instance.mCardOpCompositeContext.RemoveMaterialCard(param);

				mbUpdateView = true;
			}
		}
		else if(winName == "costConfirmBtn")
		{
			if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickMaterial &&
				MSceneData.Instance.mCardOpCompositeContext.HasMaterialSelected() && 
				mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
			{
				// Both confirm paths need no pending request; the wait status is set right after
				// sending, so a second tap before the ack does nothing.
				CSNetBase.CardEnhanceProcess enhanceProcess = MSceneData.Instance.mCardOpCompositeContext.GetEnhaneProcess();

				NetworkManager.Instance.CardEnhanceReq(enhanceProcess);
				mWaitAckStatus = EWaitServerStatus.EWaitServer_Enhance;
			}
			else if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickUpgradeBase && 
				mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
			{
				// Upgrade sends the base card serial together with the base material chosen in
				// PickUpgradeBase mode.
				long duplicate = MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl;
				long mat = MSceneData.Instance.mCardOpCompositeContext.UpgradeBaseMaterial;

				NetworkManager.Instance.CardUpgradeReq(duplicate, mat);
				mWaitAckStatus = EWaitServerStatus.EWaitServer_Upgrade;
			}
		}
        else if (mUISkillUpdateModal != null)
        {
            uint matSkill = 0;
            long cardSrl = 0;
            uint baseSkill = mUISkillUpdateModal.OnClickedParam(winName, ref matSkill, ref cardSrl);
            if (baseSkill > 0 && mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
            {
                mWaitAckStatus = EWaitServerStatus.EWaitServer_SkillUpdate;
                NetworkManager.Instance.CardSkillUpdateReq(cardSrl, baseSkill, matSkill);
            }
            mUISkillUpdateModal = null;
        }
		
		return base.OnClicked(winName, param);
	}

	public void QuestFormationUpdateAck(int nResult, CardFormation formation)
	{
	}

	public void PKFormationUpdateAck(int nResult, CardFormation pkformation)
	{
	}

    public void AutoFormationAck(int nResult, byte IsQuest, CSNetBase.CardFormation formation)
	{
	}

	/// <summary>
	/// On success the stored card info is swapped for the server's copy in whichever inventory
	/// holds it, keeping the old one for the before-and-after effect; if neither holds it, the old
	/// info is an empty CardInfo.
	/// </summary>
	public void CardEnhanceAck(int nResult, CSNetBase.CardInfo cardEnhanced, CSNetBase.CardEnhanceProcess enhanceProcess)
	{
		if(nResult == (int)ENetAckResult.NoError)
		{
			CSNetBase.CardInfo origCardInfo = new CSNetBase.CardInfo();
			if(MSceneData.Instance.mDictCardInventory.ContainsKey(cardEnhanced.nCardSrl))
			{
				origCardInfo = MSceneData.Instance.mDictCardInventory[cardEnhanced.nCardSrl];
				MSceneData.Instance.mDictCardInventory[cardEnhanced.nCardSrl] = cardEnhanced;
			}
			else if(MSceneData.Instance.mDictBACardInventory.ContainsKey(cardEnhanced.nCardSrl))
			{
				origCardInfo = MSceneData.Instance.mDictBACardInventory[cardEnhanced.nCardSrl];
				MSceneData.Instance.mDictBACardInventory[cardEnhanced.nCardSrl] = cardEnhanced;
			}

			// Each material's data is read before RemoveCard is called for it, so the effect still
			// has it; materials without data are only removed.
			List<CardBase> matDatas = new List<CardBase>();
			foreach(long material in enhanceProcess.MaterialCardSrls)
			{
				CardBase matData = MSceneData.Instance.GetInvenCardBase(material);
				if(matData != null)
				{
					matDatas.Add(matData);
				}
				MSceneData.Instance.RemoveCard(material);
			}

			// The effect takes over the screen, and the base is re-picked by serial so the context
			// returns to base mode with the enhanced card.
			mEnhanceEffect = gameObject.AddComponent("CardEnhanceEffect") as CardEnhanceEffect;
			mEnhanceEffect.mMainCard = mMainCard;
			mEnhanceEffect.mMatCardDatas = matDatas;
			mEnhanceEffect.mOldCardInfo = origCardInfo;
			mEnhanceEffect.mNewCardInfo = cardEnhanced;

			mUICompositeOperationContent.MoveOut();
			mUICompositeOpMainCard.MoveOut();
			mUIBackBtn.MoveOut();

			MSceneData.Instance.mCardOpCompositeContext.SetPickBase(cardEnhanced.nCardSrl);
		}
		else if(nResult == (int)(ENetAckResult.ENetErrorInventory_Card_NotEnoughGMoney))
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)(nResult));
			mBaseInfoMgr.ShowGMoneyBuy();
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)(nResult));
		}
		
		// Cleared on every result so the user can retry after an error.
		mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
	}

	public void CardUpgradeAck(int nResult, CSNetBase.CardUpgradeResult upgradeRet)
	{
		if(nResult == (int)ENetAckResult.NoError)
		{
			// The material card's info is read before OnCardUpgradeAck updates the inventory, so
			// the effect can still show it.
			CSNetBase.CardInfo mat = MSceneData.Instance.GetInvenCardInfo(upgradeRet.BaseCardMat);

			MSceneData.Instance.OnCardUpgradeAck(upgradeRet);

			List<ItemData> matItemDatas = new List<ItemData>();
			foreach(ItemInfo item in upgradeRet.UsedItems)
			{
				// Dictionary.Add throws on an existing key, so the old entry is removed first;
				// together the two steps replace each used item's record with the server's copy.
				if(MSceneData.Instance.mDictItemInventory.ContainsKey(item.nItemID))
				{
					MSceneData.Instance.mDictItemInventory.Remove(item.nItemID);
				}
				MSceneData.Instance.mDictItemInventory.Add(item.nItemID, item);
				ItemData itemData = new ItemData();
				// Only items found in MLDB appear in the effect.
				if(MLDB.Instance.GetItemData(item.nItemID, ref itemData))
				{
					matItemDatas.Add(itemData);
				}
			}

			mUpgradeEffect = gameObject.AddComponent("CardUpgradeEffect") as CardUpgradeEffect;
			mUpgradeEffect.mMainCard = mMainCard;
			mUpgradeEffect.mMatItemDatas = matItemDatas;
			mUpgradeEffect.mMaterialCardInfo = mat;
			// The effect gets the upgraded card's serial, which the context then picks as the new
			// base.
			mUpgradeEffect.mUpgradedCardSrl = upgradeRet.CardUpgraded.nCardSrl;
			mUICompositeOperationContent.MoveOut();
			mUICompositeOpMainCard.MoveOut();
			mUIBackBtn.MoveOut();


			MSceneData.Instance.mCardOpCompositeContext.SetPickBase(upgradeRet.CardUpgraded.nCardSrl);
		}
		else if(nResult == (int)(ENetAckResult.ENetErrorInventory_Card_NotEnoughGMoney))
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)(nResult));
			mBaseInfoMgr.ShowGMoneyBuy();
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)(nResult));
		}
		
		mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
	}

	public void CardSkillUpdateAck(int nResult, long nCardSrl, uint nForgetSkill, uint nReplaceSkill)
	{
		// On success the card's skill is replaced locally and a success message shown; the wait
		// status clears in either case.
		if(nResult == (int)ENetAckResult.NoError)
		{
			MSceneData.Instance.UpdateCardSkill(nCardSrl, nForgetSkill, nReplaceSkill);
			mMigrator.ShowMsgByMsgID("DlgCardSkillUpdate_Success");
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)(nResult));
		}
		
		mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
	}

	/// <summary>
	/// Registers the stub so card acks reach the Ack methods; OnSceneDestroy removes it again.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		mNetStubCardOp = new GameCardOperationStub(this);
		NetworkManager.Instance.AddStub(mNetStubCardOp);
	}

	/// <summary>
	/// Frees the main card, resets the shared composite context so the next visit starts fresh, and
	/// unregisters the stub.
	/// </summary>
	protected override void OnSceneDestroy()
	{
		base.OnSceneDestroy();
		if (mMainCard != null)
		{
			mMainCard.CleanUp();
            mMainCard = null;
		}

		MSceneData.Instance.mCardOpCompositeContext.Reset();
		NetworkManager.Instance.RemoveStub(mNetStubCardOp);
	}

	protected override void OnStart()
	{
		base.OnStart();

        // The back button and main card are built first because the content dialog's layout needs
        // their widths.
        mUIBackBtn = new DlgCardOptionBackBtn(mVerticalMargin);
        mUIBackBtn.SetCallback(this);
		mUIBackBtn.MoveIn();

        mUICompositeOpMainCard = new DlgCompositeOpMainCard(60.0f, mVerticalMargin);
		mUICompositeOpMainCard.SetCallback(this);
		mUICompositeOpMainCard.MoveIn();

		// The content dialog starts 60 units past the main card: for a main card 200 wide the
		// second argument is 260.
		mUICompositeOperationContent = new DlgCompositeOperationContent(mVerticalMargin, 60.0f + mUICompositeOpMainCard.Width, mUIBackBtn.Width);
		mUICompositeOperationContent.ShowSubOpOnly();
		mUICompositeOperationContent.SetCallback(this);
		mUICompositeOperationContent.MoveIn();

		// The base card is shown only if the context is picking a base and that serial is still in
		// the card inventory; otherwise an empty card (serial 0) with the pick-base prompt.
		mMainCard = new InventoryCard();
        long baseCardSrl = MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl;
        if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase && 
            MSceneData.Instance.mDictCardInventory.ContainsKey(baseCardSrl))
        {
            mMainCard.ResetData(baseCardSrl);
            string sLvString = MSceneData.Instance.GetCardLvString(baseCardSrl);
            mUICompositeOpMainCard.SetLv(sLvString);
            mUICompositeOpMainCard.ShowChangeBase();
        }
        else
        {
        	mMainCard.ResetData(0L);
	        mUICompositeOpMainCard.ShowPickBase();
        	mMainCard.SetPos(mUICompositeOpMainCard.GetCardPos());
        }

        // The sprite is scaled to fit the slot from its own size.
        Vector2 scale = mUICompositeOpMainCard.GetCardScale(mMainCard.mSprite.Size.width, mMainCard.mSprite.Size.height);
        mMainCard.mSprite.SetScale(scale);

		// Tutorial
        if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded))
        {
			// The tutorial component is looked up on this GameObject only; if it is absent no
			// tutorial step runs.
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			if(mTutorial != null)
			{
				mTutorial.Init(42u, 42u,
				               mUICompositeOpMainCard.mCardSlot, null, false);
				mTutorial.ReStart();
			}
		}
		else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd))
		{
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			if(mTutorial != null)
			{
				mTutorial.NextStep(mUICompositeOpMainCard.mCardSlot, null, false);
			}
		}
	}

	/// <summary>
	/// Rebuilds the default view after a sub-operation: a base still in the card inventory is shown
	/// again, otherwise the context is reset to the empty slot.
	/// </summary>
	private void RestoreContent()
	{
        long baseCardSrl = MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl;
        if (MSceneData.Instance.mDictCardInventory.ContainsKey(baseCardSrl))
        {
            MSceneData.Instance.mCardOpCompositeContext.BackStart();
            mMainCard.ResetData(baseCardSrl);
            string sLvString = MSceneData.Instance.GetCardLvString(baseCardSrl);
            mUICompositeOpMainCard.SetLv(sLvString);
            mUICompositeOpMainCard.ShowChangeBase();
        }
        else
        {
            MSceneData.Instance.mCardOpCompositeContext.Reset();
            mMainCard.ResetData(0L);
       		mUICompositeOpMainCard.ShowPickBase(); 
        }

		mUICompositeOperationContent.ShowSubOpOnly();
		// During a pause-hide the dialogs stay out; OnRestoreScene brings them back later.
		if(mbPauseHide == false)
		{
			mUICompositeOperationContent.MoveIn();

			if(mUICompositeOpMainCard.IsHideing())
			{
				mUICompositeOpMainCard.MoveIn();
			}

			if(mUIBackBtn.IsHideing())
			{
				mUIBackBtn.MoveIn();
			}

            // Once the dialogs are back, a card that needs a skill update opens the modal, which
            // then captures input.
            CSNetBase.CardInfo card = MSceneData.Instance.GetNeedUpdateSkillCard();
            if (card != null)
            {
                mUISkillUpdateModal = new DlgCardSkillUpdate();
                mUISkillUpdateModal.SetData(card);
                mUISkillUpdateModal.SetCallback(this);
            }
		}
	}

	/// <summary>
	/// Ends the enhance effect; the view is rebuilt only if the context is still in material mode.
	/// </summary>
	private void OnEnhanceEffectEnd()
	{			
		MonoBehaviour.Destroy(mEnhanceEffect);
		mEnhanceEffect = null;
		mMigrator.PurgeImgRes();
		if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickMaterial)
		{
			RestoreContent();
		}

		if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded) && mTutorial != null)
		{
			mTutorial.NextStep(mUIBackBtn.mBackBtn, null, false);
		}
	}

	/// <summary>
	/// Ends the upgrade effect; the view is rebuilt only if the context is still in upgrade-base
	/// mode.
	/// </summary>
	private void OnUpgradeEffectEnd()
	{
		MonoBehaviour.Destroy(mUpgradeEffect);
		mUpgradeEffect = null;
		if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickUpgradeBase)
		{
			RestoreContent();
		}
		mMigrator.PurgeImgRes();
	}

	// return true to skip the update procedure after this one
	// if all necessary work is done
	bool UpdateSubOps()
	{
		// A finished card selection is destroyed and the view is rebuilt according to the mode it
		// left the context in.
		if (mCardSelection != null && mCardSelection.mbCompleted)
		{
			MonoBehaviour.Destroy(mCardSelection);
			mCardSelection = null;
			mMigrator.PurgeImgRes();
			if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
			{
				RestoreContent();
				if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded) && mTutorial != null)
				{
					mTutorial.Init(44u, 44u,
					               mUICompositeOperationContent.GetLvUpBtn(), null, false);
					mTutorial.ReStart();
				}
				else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd) && mTutorial != null)
				{
					mTutorial.NextStep(mUICompositeOperationContent.GetStrengthBtn(), null, false);
				}
			}
			else if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickMaterial)
			{
				// With at least one material picked, the list and cost are shown; with none, the
				// view falls back to the base view.
				List<long> currentMats = MSceneData.Instance.mCardOpCompositeContext.GetMaterials();
				if(currentMats.Count > 0)
				{
					mUICompositeOperationContent.ShowEnhanceMats(currentMats);
					long moneyNeeded = MSceneData.Instance.mCardOpCompositeContext.NeededGMoney;
					// The flag marks the cost as unaffordable: needing 500 with 300 held passes
					// true.
					mUICompositeOperationContent.SetCost(moneyNeeded, MSceneData.Instance.mAccountData.nGMoney < moneyNeeded);

					mUICompositeOperationContent.MoveIn();
					mUICompositeOpMainCard.MoveIn();
					mUIBackBtn.MoveIn();
				}
				else
				{
					RestoreContent();
				}

				if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded) && mTutorial != null)
				{
					mTutorial.NextStep(mUICompositeOperationContent.GetCompositeCostConfirmBtn(), null, false);
				}
            }
            else if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickUpgradeBase)
            {
                long baseCard = MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl;
                long upgradeBaseMat = MSceneData.Instance.mCardOpCompositeContext.UpgradeBaseMaterial;
                // If the chosen material is not in the card inventory, the slot is shown empty.
                if (MSceneData.Instance.mDictCardInventory.ContainsKey(upgradeBaseMat))
                {
                    mUICompositeOperationContent.ShowUpgradeMats(baseCard, upgradeBaseMat, CtrlCardUpgradeMaterial.EUpgradeMatStatus.EUpgradeMat_One);
                }
                else
                {
                    mUICompositeOperationContent.ShowUpgradeMats(baseCard, 0, CtrlCardUpgradeMaterial.EUpgradeMatStatus.EUpgradeMat_None);
                }

                long moneyNeeded = MSceneData.Instance.mCardOpCompositeContext.NeededGMoney;
                mUICompositeOperationContent.SetCost(moneyNeeded, MSceneData.Instance.mAccountData.nGMoney < moneyNeeded);

                mUICompositeOperationContent.MoveIn();
                mUICompositeOpMainCard.MoveIn();
                mUIBackBtn.MoveIn();
			}
			else
			{
				mUICompositeOperationContent.MoveIn();
				mUICompositeOpMainCard.MoveIn();
				mUIBackBtn.MoveIn();
			}
		}

		// An active selection owns the frame, so strengthen, effects and the upgrade check wait.
		if(mCardSelection != null)
		{
			return true;
		}
		
		// When strengthening finishes, the base view returns and any tutorial moves on to the back
		// button.
		if(mStrengthen != null && mStrengthen.mbCompleted)
		{
			MonoBehaviour.Destroy(mStrengthen);
			mStrengthen = null;

			RestoreContent();
			if(mTutorial != null)
			{
				mTutorial.NextStep(mUIBackBtn.mBackBtn, null, false);
			}

			mMigrator.PurgeImgRes();
		}

		if(mStrengthen != null)
		{
			return true;
		}

		if (mEnhanceEffect != null && mEnhanceEffect.mbCompleted)
		{
			OnEnhanceEffectEnd();
		}

		if (mUpgradeEffect != null && mUpgradeEffect.mbCompleted)
		{
			OnUpgradeEffectEnd();
		}

		// Upgrade hand-off: runs once the content dialog has finished sliding out after
		// UpgradeBtn, and the MoveIn at the end keeps it from running again.
		if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_Upgrade
			&& mUICompositeOperationContent.IsMoving() == false && mUICompositeOperationContent.IsHideing())
		{
			long baseCard = MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl;
			List<long> mats = MSceneData.Instance.GetUpgradeMatCard(baseCard);
			// Several candidates show the choice slot; exactly one is picked automatically and its
			// cost shown; none shows the empty slot.
			if(mats.Count > 1)
			{
				mUICompositeOperationContent.ShowOnlyUpgradeMats(baseCard, 0L,CtrlCardUpgradeMaterial.EUpgradeMatStatus.EUpgradeMat_MoreThanOne);
			}
			else if(mats.Count == 1)
			{
				MSceneData.Instance.mCardOpCompositeContext.PickUpgradeBase();
				MSceneData.Instance.mCardOpCompositeContext.SetPickUpgradeBaseMat(mats[0]);
                mUICompositeOperationContent.ShowUpgradeMats(baseCard, mats[0], CtrlCardUpgradeMaterial.EUpgradeMatStatus.EUpgradeMat_One);
				long moneyNeeded = MSceneData.Instance.mCardOpCompositeContext.NeededGMoney;
				mUICompositeOperationContent.SetCost(moneyNeeded, MSceneData.Instance.mAccountData.nGMoney < moneyNeeded);
			}
			else
			{
				mUICompositeOperationContent.ShowOnlyUpgradeMats(baseCard, 0L, CtrlCardUpgradeMaterial.EUpgradeMatStatus.EUpgradeMat_None);
            }

            mUICompositeOperationContent.MoveIn();
		}

		return false;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if(mbUpdateView)
		{
			// The flag is cleared before use, so each request causes one refresh.
			mbUpdateView = false;
			if(MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickMaterial)
			{
				if(MSceneData.Instance.mCardOpCompositeContext.HasMaterialSelected() && mUICompositeOperationContent != null)
				{
					List<long> currentMats = MSceneData.Instance.mCardOpCompositeContext.GetMaterials();

					mUICompositeOperationContent.ShowEnhanceMats(currentMats);
					long moneyNeeded = MSceneData.Instance.mCardOpCompositeContext.NeededGMoney;
					mUICompositeOperationContent.SetCost(moneyNeeded, MSceneData.Instance.mAccountData.nGMoney < moneyNeeded);
				}
			}
		}

		if(UpdateSubOps())
		{
			return;
		}
	}

	protected override bool OnDrawGUI()
	{
		// The skill dialog is drawn last, on top of the others.
		if (mUIBackBtn != null)
		{
			mUIBackBtn.OnDraw();
		}

		if (mUICompositeOperationContent != null)
		{
			mUICompositeOperationContent.OnDraw();
		}

		if (mUICompositeOpMainCard != null)
		{
			mUICompositeOpMainCard.OnDraw();

			if(mEnhanceEffect == null && mUpgradeEffect == null)
			{
				// redraw card slot anyway, to keep item view layer above portrait
				mMainCard.SetPos(mUICompositeOpMainCard.GetCardPos());
			}
		}

        if (mUISkillUpdateModal != null)
        {
            mUISkillUpdateModal.OnDraw();
        }

		// A live tutorial component (Unity's object bool test) replaces the base draw with true.
		if(mTutorial)
			return true;
		else
		return base.OnDrawGUI();
	}

	protected override void OnInput()
	{
        // The open skill dialog takes all input; the other dialogs and the base get none until it
        // closes.
        if (mUISkillUpdateModal != null)
        {
            mUISkillUpdateModal.OnInput();
            return;
        }

		if (mUIBackBtn != null)
		{
			mUIBackBtn.OnInput();
		}

		if (mUICompositeOperationContent != null)
		{
			mUICompositeOperationContent.OnInput();
		}

		if (mUICompositeOpMainCard != null)
		{
			mUICompositeOpMainCard.OnInput();
		}

		base.OnInput();
	}
}
