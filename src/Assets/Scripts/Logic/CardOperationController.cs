/*
 * Hub scene for card operations: a main menu whose team, composite and sale buttons hide the menus
 * and attach the matching sub-operation component to the same GameObject. OnUpdate polls each
 * sub-operation's mbCompleted, destroys it, purges image resources, then either chains into
 * another operation when an exchange edit mode is paused in MSceneData, or brings the menus back
 * and advances tutorial steps. A finished sale selection with cards chosen opens the sale content
 * and back-button dialogs, whose clicks come back through OnClicked. Sale state lives in
 * MSceneData.Instance.mCardOpSale, which is reset when the sale ends and when the scene is
 * destroyed.
 */
using System;
using MUtility;
using MNetwork;
using MGUIElements;
using MGUIWindows;
using MGameDefines;
using UnityEngine;
using CSNetBase;

public class CardOperationController : MainFunctionScene
{
    private DlgCardOperateMain mUIOperateMain;

    private DlgCardSaleContent mUIOpCardSale;
    private DlgCardOptionBackBtn mUICardSelFunctions;

    private bool mbUpdateView;


    TeamOperation mTeamOperation;
    CompositeOperation mCompositeOperation;
    SellCardSelection mCardSaleSelection;

    Tutorial1 mTutorial; 

    public CardOperationController()
        : base()
    {
    }

    /// <summary>
    /// Hides every dialog that exists and forwards the pause to each active sub-operation before
    /// the base class pauses.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if (mUIOperateMain != null)
            mUIOperateMain.MoveOut();
        if (mUIOpCardSale != null)
            mUIOpCardSale.MoveOut();
        if (mUICardSelFunctions != null)
            mUICardSelFunctions.MoveOut();

        if(mTeamOperation != null)
            mTeamOperation.PauseHideScene();
        if (mCompositeOperation != null)
            mCompositeOperation.PauseHideScene();
        if (mCardSaleSelection != null)
            mCardSaleSelection.PauseHideScene();

        base.OnPauseHideScene();
    }
    /// <summary>
    /// The back-button dialog returns regardless; then only the first active sub-operation found,
    /// in the order team, composite, sale, is restored, and the main dialogs and base scene are
    /// restored only when none is active.
    /// </summary>
    public override void OnRestoreScene()
    {
        if (mUICardSelFunctions != null)
            mUICardSelFunctions.MoveIn();
        if(mTeamOperation != null)
        {
            mTeamOperation.RestoreScene();
        }else if(mCompositeOperation != null)
        {
            mCompositeOperation.RestoreScene();
        }else if(mCardSaleSelection != null)
        {
            mCardSaleSelection.RestoreScene();
        }
        else
        {
            if (mUIOperateMain != null)
                mUIOperateMain.MoveIn();
            if (mUIOpCardSale != null)
                mUIOpCardSale.MoveIn();
            base.OnRestoreScene();
        }
    }
    protected override bool OnBtnFormation()
    {
        return true;
    }
    public override bool OnClicked(string winName, long param)
    {
        // The click sound plays for every click, and every click is also passed on to
        // base.OnClicked at the end, including the ones handled here.
        mSoundMgr.PlaySound("btn_click", false);
        if (winName.Equals("BtnTeam"))
        {
            mUIOperateMain.MoveOut();
            mUIMainFunction.MoveOut();
            // The team and composite operations get the info bar height as their vertical margin;
            // they run as components on this GameObject until they set mbCompleted.
            mTeamOperation = gameObject.AddComponent(typeof(TeamOperation)) as TeamOperation;
            mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
        }
        else if (winName.Equals("BtnComposite"))
        {
            mUIOperateMain.MoveOut();
            mUIMainFunction.MoveOut();
            mCompositeOperation = gameObject.AddComponent(typeof(CompositeOperation)) as CompositeOperation;
            mCompositeOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
        }
        else if (winName.Equals("BtnSale"))
        {

            mUIOperateMain.MoveOut();
            mUIMainFunction.MoveOut();

            mCardSaleSelection = gameObject.AddComponent(typeof(SellCardSelection)) as SellCardSelection;
            // Starts the shared sale context; OnUpdate reads its selection after the selection
            // component completes.
            MSceneData.Instance.mCardOpSale.Start();
        }

        //DlgCardSaleContent
        else if (winName.Equals("costConfirmBtn"))
        {
            // Sending needs an active sell mode and at least one selected card.
            if (MSceneData.Instance.mCardOpSale.EditMode != ECardSellMode.ECardSell_None
                && MSceneData.Instance.mCardOpSale.HasCellSelected())
            {
                //可以发送消息了
                mBaseInfoMgr.SendSellCard(MSceneData.Instance.mCardOpSale.GetSells());


            }
        }

        else if (winName.Equals("EnhanceCard"))
        {
            if (MSceneData.Instance.mCardOpSale.EditMode != ECardSellMode.ECardSell_None
                && MSceneData.Instance.mCardOpSale.HasCellSelected())
            {
                // Removes the card identified by param from the sale selection; the dialogs are
                // refreshed on the next OnUpdate through mbUpdateView.
                MSceneData.Instance.mCardOpSale.RemoveSellCard(param);
                mbUpdateView = true;
            }
        }
        else if (winName.Equals("btnBack"))
        {
            if (mUIOpCardSale != null)
            {

                // Dropping the references stops the sale dialogs from being drawn and from taking
                // input, since OnDrawGUI and OnInput skip null dialogs.
                mUIOpCardSale = null;
                mUICardSelFunctions = null;
                

                //重新进入选择卡片的模式
                mCardSaleSelection = gameObject.AddComponent(typeof(SellCardSelection)) as SellCardSelection;
                MSceneData.Instance.mCardOpSale.Start();

            }
        }
        return base.OnClicked(winName, param);
    }

    /// <summary>
    /// Ends the sale flow: drops the sale dialogs, brings the menus back and resets the shared sale
    /// context.
    /// </summary>
    public void OnSellCardDone()
    {
        mUIOpCardSale = null;
        mUICardSelFunctions = null;
        
        mUIOperateMain.MoveIn();
        mUIMainFunction.MoveIn();
        MSceneData.Instance.mCardOpSale.Reset();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();
        // MSceneData is a singleton shared beyond this scene, so the sale context is reset here as
        // well.
        MSceneData.Instance.mCardOpSale.Reset();
    }


    protected override void OnStart(string sBackgdSound)
    {
        base.OnStart(sBackgdSound);

        // The menu is laid out from the info bar height and the main function panel width.
        mUIOperateMain = new DlgCardOperateMain(mBaseInfoMgr.BarHeight, mUIMainFunction.mRect.width);
        mUIOperateMain.SetCallback(this);

        // A composite init flag opens straight into the composite operation; the flag is cleared
        // first so it applies to one scene start only.
        if(MSceneData.Instance.mSceneInitParam == MESceneInitFlag.MESceneSubInitFlag_CardOpComposite)
        {
            MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
            mUIMainFunction.MoveOut();
            mUIOperateMain.SetOut();

            mCompositeOperation = gameObject.AddComponent(typeof(CompositeOperation)) as CompositeOperation;
            mCompositeOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
        }

        // Only the first matching tutorial step attaches a tutorial: the two card steps point at
        // the composite button, the formation step at the team button with its talk range.
        if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded)
            && MSceneData.Instance.mDictCardInventory.Count > 0)
        {
            mTutorial = gameObject.AddComponent(typeof(Tutorial1)) as Tutorial1;
            mTutorial.Init(0, 0, mUIOperateMain.mBtnComposite, null, false);
        }
        else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd))
        {
            mTutorial = gameObject.AddComponent(typeof(Tutorial1)) as Tutorial1;
            mTutorial.Init(0, 0, mUIOperateMain.mBtnComposite, null, false);
        }
        else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd))
        {
            mTutorial = gameObject.AddComponent(typeof(Tutorial1)) as Tutorial1;
            mTutorial.Init((uint)METutorialTalkId.METutorialTalk_PKFormation0, (uint)METutorialTalkId.METutorialTalk_PKFormation1, mUIOperateMain.mBtnTeam, null, false);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Refreshes the sale dialog's price and card list once, after a card was removed from the
        // sale.
        if(mbUpdateView)
        {
            mbUpdateView = false;
            if (MSceneData.Instance.mCardOpSale.EditMode != ECardSellMode.ECardSell_None && MSceneData.Instance.mCardOpSale.HasCellSelected()
                && mUIOpCardSale != null)
            {
                mUIOpCardSale.mCost.SetCost(MSceneData.Instance.mCardOpSale.GetSellPrice(), false );
                mUIOpCardSale.mSaleMaterial.ResetCards(MSceneData.Instance.mCardOpSale.GetSells());
            }
            
        }

        // Each finished sub-operation is destroyed and its image resources purged before the next
        // screen is chosen.
        if (mTeamOperation != null && mTeamOperation.mbCompleted)
        {
            Destroy(mTeamOperation);
            mTeamOperation = null;
            mMigrator.PurgeImgRes();

            // With an exchange edit paused while composite is in the PickBase edit mode, finishing
            // the team operation returns to the composite operation instead of the menus.
            if(MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None
                && MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
            {
                mCompositeOperation = gameObject.AddComponent(typeof(CompositeOperation)) as CompositeOperation;
                mCompositeOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
            }
            else
            {
                mUIOperateMain.MoveIn();
                mUIMainFunction.MoveIn();

                // A tutorial started from the formation talk moves on to the PK button; one
                // started from the no-formation talk is removed.
                if(mTutorial != null
                && mTutorial.nStartTalkId == (uint)METutorialTalkId.METutorialTalk_PKFormation0
                )
                {
                    mTutorial.NextStep(mUIMainFunction.mFuncList.mPKBtn, null, false);
                }
                else if(mTutorial != null
                && mTutorial.nStartTalkId == (uint)METutorialTalkId.METutorialTalk_NoPKFormation
                )
                {
                    Destroy(mTutorial);
                    mTutorial = null;
                }
 
            }

            // While the formation tutorial step is active, the tutorial also advances to the PK
            // button here and the step is marked done locally.
            if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd)
                && mTutorial != null
                )
            {
                mTutorial.NextStep(mUIMainFunction.mFuncList.mPKBtn, null, false);
                MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd);
            }
        }
        if (mCompositeOperation != null && mCompositeOperation.mbCompleted)
        {
            Destroy(mCompositeOperation);
            mCompositeOperation = null;
            mMigrator.PurgeImgRes();

            // A paused exchange edit sends the user from the composite operation into the team
            // operation.
            if(MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None)
            {
                mTeamOperation = gameObject.AddComponent(typeof(TeamOperation)) as TeamOperation;
                mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
            }
            else
            {
                mUIOperateMain.MoveIn();
                mUIMainFunction.MoveIn();
                
                // The enhancement tutorial points at the quest button, then reports both its ended
                // and started steps to the server and marks them done locally; the strengthen step
                // below only marks its two steps done locally.
                if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded)
                && mTutorial != null)
                {
                    mTutorial.NextStep(mUIMainFunction.mFuncList.mQuestBtn, null, false);
                    NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded);
                    MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded);

                    NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstCardEnhanceStarted);
                    MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardEnhanceStarted);
                }
                else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd)
                && mTutorial != null)
                {
                    mTutorial.NextStep(mUIMainFunction.mFuncList.mQuestBtn, null, false);
                    MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardStrengthenStarted);
                    MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd);
                }

            }
        }

        if (mCardSaleSelection != null && mCardSaleSelection.mbCompleted)
        {
            Destroy(mCardSaleSelection);
            mCardSaleSelection = null;
            mMigrator.PurgeImgRes();

            // With cards chosen, the back-button dialog is built first because the sale content
            // dialog is sized from its width; with none chosen the menus return.
            if (MSceneData.Instance.mCardOpSale.EditMode != ECardSellMode.ECardSell_None
                && MSceneData.Instance.mCardOpSale.HasCellSelected())
            {
                mUICardSelFunctions = new DlgCardOptionBackBtn(mBaseInfoMgr.BarHeight);
                mUICardSelFunctions.SetCallback(this);
                mUICardSelFunctions.MoveIn();

                mUIOpCardSale = new DlgCardSaleContent(mBaseInfoMgr.BarHeight, mUICardSelFunctions.Width);
                mUIOpCardSale.mCost.SetCost(MSceneData.Instance.mCardOpSale.GetSellPrice(), false);
                mUIOpCardSale.mSaleMaterial.ResetCards(MSceneData.Instance.mCardOpSale.GetSells());
                mUIOpCardSale.SetCallback(this);
                mUIOpCardSale.MoveIn();
            }
            else
            {
                mUIOperateMain.MoveIn();
                mUIMainFunction.MoveIn();
            }
        }
    }

    protected override bool OnDrawGUI()
    {
        // Dialogs draw first, then the base scene, and the tutorial last over them; while a
        // tutorial exists its input is handled here and the method returns true.
        GUI.depth = 8;

        if (mUIOperateMain != null)
            mUIOperateMain.OnDraw();

        if (mUIOpCardSale != null)
        {
            mUIOpCardSale.OnDraw();
        }
        if (mUICardSelFunctions != null)
            mUICardSelFunctions.OnDraw();

        base.OnDrawGUI();

        if(mTutorial != null)
        {
            mTutorial.OnDrawGUI();
            mTutorial.OnInput();
            return true;
        }


        return false;
    }
    /// <summary>
    /// Input goes to each existing dialog, then to the base scene.
    /// </summary>
    protected override void OnInput()
    {
        if (mUIOperateMain != null)
            mUIOperateMain.OnInput();

        if (mUIOpCardSale != null)
        {
            mUIOpCardSale.OnInput();
        }
        if (mUICardSelFunctions != null)
            mUICardSelFunctions.OnInput();

        base.OnInput();
    }
}
