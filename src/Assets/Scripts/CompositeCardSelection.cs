/*
 * Specialises the card picker for the composite screen. It builds the card list according to the
 * composite context's edit mode and turns each pick into a base, material or upgrade-base choice
 * on that context. In PickUpgradeBase mode only the serials from GetUpgradeMatCard are listed; in
 * other modes every inventory serial is listed.
 */
using UnityEngine;
using System.Collections.Generic;
using MGameDefines;
using MGUIElements;
using MGUIWindows;

public class CompositeCardSelection : CardSelection
{
    protected override void OnStart()
    {
        base.OnStart();

        List<long> defineList = new List<long>();

        // With mode None, OnStart returns before mInvenCards is created.
        if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_None)
        {
            return;
        }

        if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickUpgradeBase)
        {
            defineList = MSceneData.Instance.GetUpgradeMatCard(MSceneData.Instance.mCardOpCompositeContext.BaseCardSrl);
        }
        else
        {
            foreach (long srl in MSceneData.Instance.mDictCardInventory.Keys)
            {
                defineList.Add(srl);
            }
        }

        // Formation status is set here and refreshed after every filter or sort change through
        // OnUpdateInvenCards.
        mInvenCards = new InventoryCardList(defineList);
        mInvenCards.UpdateFormationStatus();

        mUICardSelFunctions = new DlgCardOptionBackBtn(mBaseInfoMgr.BarHeight);
        mUICardSelFunctions.SetCallback(this);
        mUICardSelFunctions.MoveIn();

        mUICardDetails = new DlgTeamCardDetail(mBaseInfoMgr.BarHeight, mUICardSelFunctions.Width);
        mUICardDetails.MoveIn();

        // Fills the detail panel at once if the new list already reports a focus change.
        UpdateCardDetail();
    }

    protected override void OnUpdateInvenCards()
    {
        mInvenCards.UpdateFormationStatus();
    }

    protected override void OnCardPicked(long selCardSrl)
    {
        if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
        {
			// During the enhance or strengthen tutorial, only the card whose id is InitCardId1 may
			// become the base; any other card shows a recommendation message and is not picked.
			if(mTutorial != null)
			{
				if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded) || 
	                MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd))
				{
					if(MSceneData.Instance.GetInvenCardId(selCardSrl) != MLDB.Instance.mCardBaseRule.InitCardId1)
					{
						mMigrator.ShowCardOpMsgBox(ECardOpResult.ECardOp_Tutorial_Recommend_InFormation);
						return;
					}
				}
			}
			
            // An accepted base ends the scene; a refusal shows the result code's message.
            ECardOpResult eResult = MSceneData.Instance.mCardOpCompositeContext.SetPickBase(selCardSrl);
            if (eResult == ECardOpResult.ECardOp_Success)
            {
                mbCompleted = true;
            }
            else
            {
                mMigrator.ShowCardOpMsgBox(eResult);
            }
        }
        else if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickMaterial)
        {
            // Tapping an already selected material removes it, and the list's highlight is cleared
            // only if the context agrees.
            if (mInvenCards.IsSelected(selCardSrl) == true)
            {
                if (MSceneData.Instance.mCardOpCompositeContext.RemoveMaterialCard(selCardSrl) == true)
                {
                    mInvenCards.SelectCard(selCardSrl, false);
                }
            }
            else
            {
				// tutorial case 7
				if(mTutorial != null && MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded))
				{
					// In the enhance tutorial the two initial cards are silently ignored. A card
					// of rank 3 or more is refused with a message when the inventory holds more
					// than two cards and any named card below rank 3, other than InitCardId2,
					// exists.
					if(MSceneData.Instance.GetInvenCardId(selCardSrl) == MLDB.Instance.mCardBaseRule.InitCardId1 || 
						MSceneData.Instance.GetInvenCardId(selCardSrl) == MLDB.Instance.mCardBaseRule.InitCardId2)
					{
						return;
					}
					else if(MSceneData.Instance.GetInvenCardBase(selCardSrl).Rank >= 3 && MSceneData.Instance.mDictCardInventory.Count > 2)
					{
						foreach(long srl in MSceneData.Instance.mDictCardInventory.Keys)
						{
							CardBase card = MSceneData.Instance.GetInvenCardBase(srl);
							if(card.Name != null && card.Rank < 3 && card.ID != MLDB.Instance.mCardBaseRule.InitCardId2)
							{
								mMigrator.ShowCardOpMsgBox(ECardOpResult.ECardOp_Tutorial_NotRecommend_Mat);
								return;
							}
						}
					}
				}
				
                ECardOpResult eResult = MSceneData.Instance.mCardOpCompositeContext.AddMaterialCard(selCardSrl);
                if (eResult == ECardOpResult.ECardOp_Success)
                {
                    mInvenCards.SelectCard(selCardSrl, true);
                }
                else
                {
                    mMigrator.ShowCardOpMsgBox(eResult);
                }
            }

            // The back-button state follows whether any material is selected; in the enhance
            // tutorial the script then moves on to point at that button.
            if (MSceneData.Instance.mCardOpCompositeContext.HasMaterialSelected() == true)
            {
                mUICardSelFunctions.UpdateStatus(true);
				
				if(mTutorial != null && MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded))
				{
					mTutorial.NextStep(mUICardSelFunctions.mBackBtn, null, false);
				}
            }
            else
            {
                mUICardSelFunctions.UpdateStatus(false);
            }
        }
        else if (MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickUpgradeBase)
        {
            // In upgrade-base mode the scene ends only when the context accepts the pick; a
            // refused pick shows no message.
            if (MSceneData.Instance.mCardOpCompositeContext.SetPickUpgradeBaseMat(selCardSrl) == true)
            {
                mbCompleted = true;
            }

        }
    }
}
