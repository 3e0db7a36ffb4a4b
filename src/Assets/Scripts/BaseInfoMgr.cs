/*
 * Keeps the shared title bar (energy, level and experience, rank, VIP rank, gold and cash) in step
 * with account data held in MSceneData. It also owns the item-use box, level-up dialog, cash shop,
 * coupon panel and coupon confirm box, which are drawn over whatever scene shares this GameObject.
 * Clicks on those dialogs arrive in OnClicked, which usually sends a NetworkManager request and
 * calls SystemWait on the SceneMigrator. The matching Ack method then releases the wait, updates
 * MSceneData and the UI, and notifies any scene controllers found on the same object. Update
 * drives health polling, vibration, camera shake and auto-use of item 11, while OnGUI draws every
 * open dialog and routes input.
 */
using UnityEngine;
using System;
using MGUIWindows;
using MGUIElements;
using CSNetBase;

/// <summary>
/// Implements IGUICallback so every dialog it creates reports clicks back to OnClicked, and
/// IBaseInfoStub so server replies can be delivered to the Ack methods below.
/// </summary>
public class BaseInfoMgr : MonoBehaviour, IGUICallback, IBaseInfoStub
{
    /// <summary>
    /// Migrator from the same GameObject; its SystemWait and SystemDone calls act as a single
    /// pending-request flag, so most requests here are sent only while IsSystemWait is false.
    /// </summary>
    private SceneMigrator mMigrator;
    private SoundMgr mSoundMgr;
    /// <summary>
    /// Built with this object and registered with NetworkManager in Start, then removed again in
    /// OnDestroy.
    /// </summary>
    private GameBaseInfoStub mNetStubBaseInfo;

    /// <summary>
    /// Created in Start; health, experience, gold, cash and rank replies all write to it, and the
    /// level-up dialog takes its Height.
    /// </summary>
    private DlgMainTitleBar mUIMainTitleBar;
    /// <summary>
    /// Non-null while the item-use box is open; IsShowItem reports this, and the click handlers,
    /// Update's auto-use path and OnGUI test or clear it.
    /// </summary>
    private ItemUseMsgbox mUIItemUseMsgbox;
    private DlgCashShop mUICashShop;
    private DlgCashCouponPanel mUICashCouponPanel;
    /// <summary>
    /// Yes/No box for a coupon; its mData holds the coupon id chosen by the CashCouponItem click
    /// and is read back on MsgBtnYes.
    /// </summary>
    private MsgboxYesNo mUICashCouponConfirm;

    /// <summary>
    /// Set by CheckLevelUp; Update clears it once the dialog is no longer alive and a click or the
    /// TalkWalk auto option is seen.
    /// </summary>
    public DlgBaseLevelUp mUILevelUp;
    /// <summary>
    /// Tutorial1 component added by ShowItemUseMsgbox; while it is non-null, OnGUI gives input only
    /// to the tutorial.
    /// </summary>
    private Tutorial1 mTutorial;

    /// <summary>
    /// Item id the cash shop scrolls to when ShowCashShop builds it; set by ShowGMoneyBuy,
    /// ShowShieldBuy and the btnItemBuy click.
    /// </summary>
    private uint mnPendingBuyItemId;
    /// <summary>
    /// Set by the imgVipTagBg click so the next ShowCashShop opens on VIP ranks instead of the item
    /// list; ShowCashShop clears it after use.
    /// </summary>
    private bool mbPendingOpenVip;

    /// <summary>
    /// Platform SDK components; Start fetches or adds only the one matching
    /// MLDB.Instance.mPlatform, so the others stay null.
    /// </summary>
    private QihooGameSDK mQihooGameSDK;
    private UCCallbackMessage mUCCallbackMessage;
    private MYCallbackMsg mMYCallbackMsg;

    /// <summary>
    /// Title bar height scaled from a 960-pixel-wide layout: 68 pixels at width 960, and 85 at
    /// width 1200 (68 × 1200 / 960).
    /// </summary>
    public float BarHeight
    {
        get
        {
            return 68 * Screen.width / 960f;
        }
    }

    public bool IsShowItem
    {
        get
        {
            return (mUIItemUseMsgbox != null);
        }
    }

    /// <summary>
    /// True only while the Tutorial1 created by this class exists; a Tutorial1 added by other code
    /// does not count here.
    /// </summary>
    public bool IsTutorialing
    {
        get
        {
            return (mTutorial != null);
        }
    }

    // Viberation
    public bool mbShowGUI = true;

    /// <summary>
    /// Camera shake state: DoShakeCamera sets it and UpdateCamera consumes it once per frame.
    /// </summary>
    protected bool mbShakeCamera = false;
    protected float mShakeDecay = 0f;   //振幅长度
    protected float mShakeIntensity = 0f;   //振幅强度
    /// <summary>
    /// Camera position captured when a shake starts; each shake offset is taken from it, and the
    /// camera is put back to it at the end.
    /// </summary>
    protected Vector3 mCameraOriginalPos = Vector3.zero;

    /// <summary>
    /// Starts a shake only when a main camera exists, recording its position first. With intensity
    /// 30 and decay 6, UpdateCamera offsets the camera on five frames (radius 30, 24, 18, 12, 6)
    /// and restores it on the sixth.
    /// </summary>
    protected void DoShakeCamera()
    {
        if (Camera.main != null)
        {
            mCameraOriginalPos = Camera.main.transform.position;
            mbShakeCamera = true;
            mShakeIntensity = 30;
            mShakeDecay = 6f;
        }
    }

    /// <summary>
    /// Called at the end of every Update. While shaking, it places the camera at a random point
    /// inside a circle of the current intensity around the saved position, then lowers the
    /// intensity by the decay.
    /// </summary>
    protected void UpdateCamera()
    {
        if (mShakeIntensity > 0f)
        {
            if (mbShakeCamera)
            {
                Vector2 circlePos = UnityEngine.Random.insideUnitCircle * mShakeIntensity;
                Vector3 cameraRndPos = new Vector3(circlePos.x, circlePos.y, 0f);
                Camera.main.transform.position = mCameraOriginalPos + cameraRndPos;
                mShakeIntensity -= mShakeDecay;
                if (mShakeIntensity <= 0.0)
                {
                    mbShakeCamera = false;
                    // Keeping the intensity just above zero lets the outer check pass for one more
                    // frame, where the else branch snaps the camera back to its saved position and
                    // ends the shake.
                    mShakeIntensity = 0.01f;
                }
            }
            else
            {
                mShakeIntensity = 0f;
                Camera.main.transform.position = mCameraOriginalPos;
            }
        }
    }

    /// <summary>
    /// Maximum health depends on total experience, so the bar is redrawn with the maximum looked up
    /// from nExpAll and the current nHealth. Does nothing before Start has created the title bar.
    /// </summary>
    private void UpdateEnergy()
    {
        if(mUIMainTitleBar == null)
        {
            return ;
        }
        
        uint nMaxHealth = MLDB.Instance.GetMaxHealth(MSceneData.Instance.mAccountData.nExpAll);        
        
        mUIMainTitleBar.SetEnergy(nMaxHealth, MSceneData.Instance.mAccountData.nHealth);
    }

    /// <summary>
    /// Shows the level derived from total experience, and the fraction of the way from this level's
    /// ExpAll threshold to the next level's threshold.
    /// </summary>
    private void UpdateExp()
    {
        if(mUIMainTitleBar == null)
        {
            return ;
        }
        
        uint nLevel = MLDB.Instance.GetAccountLevel(MSceneData.Instance.mAccountData.nExpAll);
        mUIMainTitleBar.SetLevel(nLevel.ToString());
        
        MGameDefines.TeamProperty propLevel = new MGameDefines.TeamProperty();
        MGameDefines.TeamProperty propNextLevel = new MGameDefines.TeamProperty();
        if(MLDB.Instance.GetTeamProperty(nLevel, ref propLevel) && MLDB.Instance.GetTeamProperty(nLevel+1, ref propNextLevel))
        {
            // Example: thresholds 100 and 300 with nExpAll 250 give (250 - 100) / (300 - 100) =
            // 0.75. The float cast makes this a real division rather than an integer one.
            float fProgress = (MSceneData.Instance.mAccountData.nExpAll - propLevel.ExpAll) / (float)(propNextLevel.ExpAll - propLevel.ExpAll);
            mUIMainTitleBar.SetExpProgress(fProgress);
        }
        else
        {
            // If either level's properties are not found, as when there is no next level, the bar
            // shows full.
            mUIMainTitleBar.SetExpProgress(1f);
        }
    }

    /// <summary>
    /// Compares the levels before and after an experience change. Only a rise opens the level-up
    /// dialog, so experience gained within one level shows nothing. The dialog gets both levels and
    /// the Leadership of each; a Leadership value stays 0 if its level's properties are not found.
    /// </summary>
    private void CheckLevelUp(uint nPreExp, uint nCurExp)
    {
        uint nPreLevel = MLDB.Instance.GetAccountLevel(nPreExp);
        uint nCurLevel = MLDB.Instance.GetAccountLevel(nCurExp);
        if(nCurLevel > nPreLevel)
        {
            // Only one dialog is held, so a second level-up before Update clears this one replaces
            // it.
            mUILevelUp = new DlgBaseLevelUp(mUIMainTitleBar.Height);
            mUILevelUp.SetCallback(this);
            
            mSoundMgr.PlaySound("level_up", false);
            
            uint nPreLeader = 0, nCurLeader = 0;
            // One struct serves both lookups; Leadership is copied out after each, so the second
            // lookup overwriting it does not change nPreLeader.
            MGameDefines.TeamProperty propLevel = new MGameDefines.TeamProperty();
            if(MLDB.Instance.GetTeamProperty(nPreLevel, ref propLevel))
            {
                nPreLeader = propLevel.Leadership;
            }
            if(MLDB.Instance.GetTeamProperty(nCurLevel, ref propLevel))
            {
                nCurLeader = propLevel.Leadership;
            }
            mUILevelUp.SetContent(nPreLevel, nPreLeader, nCurLevel, nCurLeader);
            mUILevelUp.MoveIn();
        }
    }

    /// <summary>
    /// Opens the item-use box. For item 11, while the FirstHealthRecover tutorial step is not done,
    /// it also starts or advances the matching tutorial on the box's buy and cancel buttons.
    /// bCheckAuto is kept in the box, and Update reads it back as CheckAuto to decide whether
    /// auto-recover may use the item without a click.
    /// </summary>
    public void ShowItemUseMsgbox(ItemBase iteminfo, bool bCheckAuto)
    {
        // When a Tutorial1 that this class did not create is present, no box opens at all, which
        // leaves that tutorial in control.
        if(GetComponent("Tutorial1") != null && mTutorial == null)
        {
            // 目前只有第一块黄金挖矿才触发弹回复药水教学框
            return ;
        }
    
        // The new box replaces any box already open; boxes are not stacked.
        mUIItemUseMsgbox = new ItemUseMsgbox(iteminfo, bCheckAuto);
        mUIItemUseMsgbox.SetCallback(this);

        // 回复药水教学框
        if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstHealthRecover) && iteminfo.nItemID == 11)
        {
            // 如果是直接买回复药水，弹回复药水信息教学框
            if (mUIItemUseMsgbox.IsNeedBuy() && MSceneData.Instance.mAccountData.nCash < 20)
            {
                // 钻石不足会弹另外一个教学框
                return;
            }

            // The box is already open here, so the early return above skips only the tutorial. If
            // no tutorial runs, a new Tutorial1 is added; if one was started for this talk id, it
            // moves to the new box's buttons.
            if(mTutorial == null)
            {
                mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
                mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_HealthRecover, (uint)MGameDefines.METutorialTalkId.METutorialTalk_HealthRecover, mUIItemUseMsgbox.mUseItemDetail.mbtnItemUseBuy, mUIItemUseMsgbox.mbtnItemUseCancel, false);
            }
            else if (mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_HealthRecover)
            {
                mTutorial.NextStep(mUIItemUseMsgbox.mUseItemDetail.mbtnItemUseBuy, mUIItemUseMsgbox.mbtnItemUseCancel, false);
            }
        }
    }

    /// <summary>
    /// Asks the server for the cash shop and remembers item 21, so ShowCashShop scrolls to it when
    /// CashShopAck arrives. The pending id is stored even if a request is already waiting, so it
    /// applies to the next shop reply.
    /// </summary>
    public void ShowGMoneyBuy()
    {
        mnPendingBuyItemId = 21;
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.CashShopReq();
            mMigrator.SystemWait();
        }
    }

     /// <summary>
     /// Same flow as ShowGMoneyBuy, with 30001 as the item to scroll to.
     /// </summary>
     public void ShowShieldBuy()
    {
        mnPendingBuyItemId = 30001;
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.CashShopReq();
            mMigrator.SystemWait();
        }
    }

    /// <summary>
    /// Builds a new shop from the shop and VIP content cached in MSceneData, then scrolls to the
    /// pending item. Any BaseScene on this object is paused and hidden; the btnCashShopBack click
    /// restores it.
    /// </summary>
    protected void ShowCashShop()
    {
        mUICashShop = new DlgCashShop(BarHeight);
        if (mbPendingOpenVip)
        {
            mUICashShop.ResetVipRanks(MSceneData.Instance.mVIPContent);
            mbPendingOpenVip = false;
        }
        else
        {
            mUICashShop.ResetItems(MSceneData.Instance.mCashItemShop);
        }
        mUICashShop.SetCash(MSceneData.Instance.mAccountData.nCash);
        mUICashShop.SetCallback(this);
        mUICashShop.MoveIn();
        // Uses whatever id was stored last; the imgVipTagBg path does not change it.
        mUICashShop.MoveToSeeItem(mnPendingBuyItemId);

        if (gameObject.GetComponent<BaseScene>() != null)
            gameObject.GetComponent<BaseScene>().PauseHideScene();
    }

    /// <summary>
    /// Sends all card serials in one SRLList request, skipped for an empty list or while a request
    /// is waiting. The packet holds a reference to the caller's list. SellCardAck removes the
    /// listed cards and reports the gold gained.
    /// </summary>
    public void SendSellCard(System.Collections.Generic.List<Int64> cards)
    {
        if (!mMigrator.IsSystemWait && cards.Count > 0)
        {
            CSNetBase.SRLList pack = new SRLList();
            pack.Srl = cards;
            NetworkManager.Instance.SellCardReq(pack);
        }
    }

    // IGUICallback
    public bool OnClicked(string winName, long param)
    {
        // Every click on a dialog owned here comes through this method and is dispatched by window
        // name; param carries an item, coupon or pack id for the buttons that need one. Every
        // click plays the button sound first, and the method returns true on all paths.
        mSoundMgr.PlaySound("btn_click", false);
        
        // The energy button opens the use box for one item 11, unless a request is waiting or the
        // cash shop is open.
        if(winName == "group_energy")
        {
            if(mMigrator.IsSystemWait || mUICashShop != null)
            {
                return true;
            }
            
            // 显示补充体力的message box
            CSNetBase.ItemBase iteminfo = new ItemBase();
            iteminfo.nItemID = 11;
            iteminfo.nItemCount = 1;
            ShowItemUseMsgbox(iteminfo, false);
        }
        else if(winName == "group_dollar")
        {
            // 显示购买点卡页面
            if(mMigrator.IsSystemWait)
            {
                return true;
            }
            
            // Opening the recharge page is a round trip: CashRechargeAck stores the VIP content
            // and then hands over to CashCouponAck, which builds the coupon panel.
            NetworkManager.Instance.CashRechargeReq();
            mMigrator.SystemWait();
        }
        else if(winName == "txt_id")
        {
            // The name comes from the records object that UpdateRankAck stores; until one with a
            // name is present, the profile is refused with a message.
            if (MSceneData.Instance.mMyRecords.sCharName == null)
            {
                mMigrator.ShowMsgByMsgID("cant_show_userinfo_not_ready");
                return true;
            }

            BaseScene scene = gameObject.GetComponent<BaseScene>();
            if (scene != null)
            {
                scene.PauseHideScene();
                scene.ShowMyInfo();
            }
        }
        else if(winName == "imgVipTagBg")
        {
            // Flags VIP ranks for the next shop opening; the flag is set even when a request is
            // already waiting.
            mbPendingOpenVip = true;
            if(!mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.CashShopReq();
                mMigrator.SystemWait();
            }
        }
        else if (winName == "btnItemUse")
        {
            // Only item 11 needs a server call, answered in UseHealthRecoverAck; the box closes
            // for any item.
            UInt32 nItemID = (UInt32)param;
            if (nItemID == 11)
            {
                // 只有回复药水的确认按钮需要访问网络摇
                if (!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.UseHealthRecoverReq();
                    mMigrator.SystemWait();
                }
            }

            mUIItemUseMsgbox = null;
        }
        else if (winName == "btnItemBuy")
        {
            // The id is read before the box is cleared. The box closes even when a request is
            // waiting and nothing is sent, and the id stays pending for the next ShowCashShop.
            if (mUIItemUseMsgbox == null)
            {
                return true;
            }
            mnPendingBuyItemId = mUIItemUseMsgbox.ItemId;
            mUIItemUseMsgbox = null;
            if (mMigrator.IsSystemWait)
            {
                return true;
            }
            NetworkManager.Instance.BuyCashItemByItemIdReq(mnPendingBuyItemId);
            mMigrator.SystemWait();
        }
        else if (winName == "btnItemUseCancel")
        {
            // Cancelling closes the box and ends any tutorial this class created. A battle
            // controller on the same object, if present, is told the use was cancelled.
            mUIItemUseMsgbox = null;

            if (mTutorial != null)
            {
                // 不管什么情况只要关闭回复药水菜单便结束教程
                UnityEngine.Object.Destroy(mTutorial);
                mTutorial = null;
            }
            
            // 如果是在战斗中吃药，右上角的3个口袋图标闪烁特效消除
            CardBattleController step2 = gameObject.GetComponent("CardBattleController") as CardBattleController;
            if (step2 != null)
            {
                step2.OnItemUseCanceled();
            }
        }
        else if (winName == "CheckIcon")
        {
            // 按了自动补充体力的按钮
            if (mUIItemUseMsgbox != null && mUIItemUseMsgbox.ItemId == 11)
            {
                // Flips auto-recover locally and then sends the whole option set to the server.
                // When the option ends up off, a fade already started by Update's auto-use path is
                // stopped. In either case the checkbox is redrawn from the new state.
                MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_Recover);
                NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
                if (!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Recover))
                {
                    // 勾起自动补充体力终止消失动画
                    mUIItemUseMsgbox.RestoreFade();
                }
                mUIItemUseMsgbox.UpdateCheckBox();
            }
        }
        else if (winName == "btnCashShopBack")
        {
            // Closing the shop restores the scene that ShowCashShop hid. The tutorial with talk id
            // 100200 then moves to the energy plus button, and a battle controller, if present, is
            // told the item use was cancelled.
            if (mUICashShop != null)
            {
                mUICashShop = null;

                if (gameObject.GetComponent<BaseScene>() != null)
                    gameObject.GetComponent<BaseScene>().RestoreScene();
            }

            if (mTutorial != null && mTutorial.nStartTalkId == 100200)
            {
                mTutorial.NextStep(mUIMainTitleBar.GetEnergyPlusWin(), null, true);
            }

            // 如果是在战斗中点补充体力，右上角的3个口袋图标闪烁特效消除
            CardBattleController step2 = gameObject.GetComponent("CardBattleController") as CardBattleController;
            if (step2 != null)
            {
                step2.OnItemUseCanceled();
            }
        }
        else if (winName == "TabShangCheng")
        {
            // These three tab handlers refill the open shop from data cached in MSceneData, with
            // no server request.
            if (mUICashShop != null)
            {
                mUICashShop.ResetItems(MSceneData.Instance.mCashItemShop);
            }
        }
        else if (winName == "TabLiBao")
        {
            if (mUICashShop != null)
            {
                mUICashShop.ResetVipPacks(MSceneData.Instance.mVIPContent);
            }
        }
        else if (winName == "TabVIP")
        {
            if (mUICashShop != null)
            {
                mUICashShop.ResetVipRanks(MSceneData.Instance.mVIPContent);
            }
        }
        else if(winName == "btnCashRecharge")
        {
            // Requests the coupon list; CashCouponAck then drops the shop and opens the coupon
            // panel in its place.
            if(!mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.CashCouponReq();
                mMigrator.SystemWait();
            }  
        }
        else if(winName == "btnCashCouponBack")
        {
            // Closing the coupon panel restores the scene that was hidden for the shop or by
            // CashCouponAck.
            if (mUICashCouponPanel != null)
            {
                mUICashCouponPanel = null;

                if (gameObject.GetComponent<BaseScene>() != null)
                    gameObject.GetComponent<BaseScene>().RestoreScene();
            }
        }
        else if(winName == "btnCashCouponRecharge")
        {
            // In the first platform branch, access info is fetched and GetAccessInfo360Ack starts
            // payment through the SDK component. The other branches ask the server to start a
            // recharge with coupon id 0, which is answered in StartRechargeAck.
            if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
            {
                if(!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.GetAccessInfo360Req();
                    mMigrator.SystemWait();
                }
                
                return true;
            }
            else if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK ||
                    MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
            {
                if(!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.StartRechargeReq(0);
                    mMigrator.SystemWait();
                }                
            }
            else
            {
                if(!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.StartRechargeReq(0);
                    mMigrator.SystemWait();
                }
            }
        }
        else if (winName == "CashCouponItem")
        {
            // param is the coupon id. Outside the first platform branch, the coupon's Note is
            // looked up in the cached list and shown in a Yes/No box that keeps the id in mData.
            // An unknown id or an empty note opens no box.
            UInt32 nCouponId = (UInt32)param;
            if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
            {
                if (!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.GetAccessInfo360Req();
                    mMigrator.SystemWait();
                }
            }
            else
            {
                // 弹确认框
                string sNote = string.Empty;
                foreach (CSNetBase.CashCouponItem item in MSceneData.Instance.mCashCouponList.lItems)
                {
                    if (item.CouponID == nCouponId)
                    {
                        sNote = item.Note;
                        break;
                    }
                }

                if (sNote != string.Empty)
                {
                    mUICashCouponConfirm = new MsgboxYesNo(sNote);
                    mUICashCouponConfirm.SetCallback(this);
                    mUICashCouponConfirm.mData = nCouponId;
                }
            }
        }
        else if (winName == "MsgBtnYes")
        {
            // Only a coupon id above zero starts a recharge, and only on the two platforms handled
            // here; the confirm box closes in every case.
            if (mUICashCouponConfirm != null && mUICashCouponConfirm.mData > 0)
            {
                if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK ||
                    MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
                {
                    if(!mMigrator.IsSystemWait)
                    {
                        NetworkManager.Instance.StartRechargeReq((uint)mUICashCouponConfirm.mData);
                        mMigrator.SystemWait();
                    }
                }
            }
            mUICashCouponConfirm = null;
        }
        else if(winName == "MsgBtnNo")
        {
            mUICashCouponConfirm = null;
        }
        else if (winName == "btnCashItemBuy")
        {
            // An id of zero is ignored, and the request goes out only if nothing is waiting;
            // mPendingBuyItem records the id sent.
            UInt32 nCashItemId = (UInt32)param;
            if (nCashItemId > 0)
            {
                if (!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.BuyCashItemReq(nCashItemId, 0);
                    mPendingBuyItem = nCashItemId;
                    mMigrator.SystemWait();
                }
            }
        }
        else if (winName == "btnVIPPackBuy")
        {
            // Same rule as btnCashItemBuy, for a VIP pack id.
            UInt32 VipPackId = (UInt32)param;
            if (VipPackId > 0)
            {
                if (!mMigrator.IsSystemWait)
                {
                    NetworkManager.Instance.BuyVipPackReq(VipPackId);
                    mPendingBuyItem = VipPackId;
                    mMigrator.SystemWait();
                }
            }
        }

        return true;
    }

    // IBaseInfoStub
    public void UpdateHealthAck(int nResult, UInt32 nCurHealth, float fNextUpdate)
    {
        // Answers the UpdateHealthReq sent from Update or OnApplicationFocus, so the wait is
        // released first. On success the title bar shows the signed change: 40 to 45 gives "+5",
        // 45 to 40 gives "-5", and no change gives an empty string.
        mMigrator.SystemDone();

        if(nResult == 0)
        {
            string sChange = string.Empty;
            if(nCurHealth > MSceneData.Instance.mAccountData.nHealth)
            {
                // Each branch subtracts the smaller value from the larger, because the health
                // values are unsigned.
                sChange = "+" + (nCurHealth-MSceneData.Instance.mAccountData.nHealth).ToString();
            }
            else if(nCurHealth < MSceneData.Instance.mAccountData.nHealth)
            {
                sChange = "-" + (MSceneData.Instance.mAccountData.nHealth-nCurHealth).ToString();
            }
            mUIMainTitleBar.SetEnergyEffect(sChange);
            
            MSceneData.Instance.mAccountData.nHealth = nCurHealth;
            MSceneData.Instance.mAccountData.fNextUpdate = fNextUpdate;
            // Update measures the countdown from this time, so it is set together with
            // fNextUpdate; this restarts the countdown.
            MSceneData.Instance.mHealthUpdateTime = DateTime.Now;
            UpdateEnergy();
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Shows the same health change as UpdateHealthAck, but does not touch fNextUpdate or the
    /// refresh time and does not call SystemDone.
    /// </summary>
    public void UpdateOnlyHealthAck(int nResult, UInt32 nCurHealth)
    {
        if(nResult == 0)
        {
            string sChange = string.Empty;
            if(nCurHealth > MSceneData.Instance.mAccountData.nHealth)
            {
                sChange = "+" + (nCurHealth-MSceneData.Instance.mAccountData.nHealth).ToString();
            }
            else if(nCurHealth < MSceneData.Instance.mAccountData.nHealth)
            {
                sChange = "-" + (MSceneData.Instance.mAccountData.nHealth-nCurHealth).ToString();
            }
            mUIMainTitleBar.SetEnergyEffect(sChange);
            
            MSceneData.Instance.mAccountData.nHealth = nCurHealth;
            UpdateEnergy();
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// The old total is saved before it is overwritten, so CheckLevelUp can compare the levels on
    /// both sides of the change.
    /// </summary>
    public void UpdateExpAck(int nResult, UInt32 nCurExp)
    {
        if(nResult == 0)
        {
            UInt32 nPreLevelExp = MSceneData.Instance.mAccountData.nExpAll;
            MSceneData.Instance.mAccountData.nExpAll = nCurExp;
            UpdateExp();
            CheckLevelUp(nPreLevelExp, nCurExp);            
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// A battle controller is notified only when gold rose, while a CompositeOperation component is
    /// notified on any successful update.
    /// </summary>
    public void UpdateGMoneyAck(int nResult, Int64 nGMoney)
    {
        if(nResult == 0)
        {
            Int64 nPre = MSceneData.Instance.mAccountData.nGMoney;
            
            MSceneData.Instance.mAccountData.nGMoney = nGMoney;
            mUIMainTitleBar.SetGold(MSceneData.Instance.mAccountData.nGMoney.ToString());

            CardBattleController step2 = gameObject.GetComponent("CardBattleController") as CardBattleController;
            if(step2 != null)
            {
                if (nGMoney > nPre)
                {
                    step2.OnGMoneyAdded();
                }
            }
                
            CompositeOperation step5 = gameObject.GetComponent("CompositeOperation") as CompositeOperation;
            if(step5 != null)
            {
                step5.OnGMoneyAdded();
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Stores the server's cash total and shows it on the title bar.
    /// </summary>
    public void UpdateCashAck(int nResult, Int64 nCash, int nPrice, int nCouponId, string sLogType)
    {
        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            int nCashChange = (int)(nCash - MSceneData.Instance.mAccountData.nCash);
            MSceneData.Instance.mAccountData.nCash = nCash;
            mUIMainTitleBar.SetDollar(MSceneData.Instance.mAccountData.nCash.ToString());
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// The whole records object replaces mMyRecords, which also supplies the sCharName that the
    /// txt_id click checks.
    /// </summary>
    public void UpdateRankAck(int nResult, AccountRecords myRecords)
    {
        if(nResult == 0)
        {
            MSceneData.Instance.mAccountData.nRank = myRecords.nRank;
            MSceneData.Instance.mMyRecords = myRecords;
            mUIMainTitleBar.SetRank(MSceneData.Instance.mAccountData.nRank.ToString());
            mUIMainTitleBar.SetVipRank(myRecords.nVipRank);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }
    
    /// <summary>
    /// Treats both plain success and ENetAck_AccountAddingFriendPt as success; the second picks a
    /// different message text. Only a delta of zero or more shows a message, formatted with the
    /// delta.
    /// </summary>
    public void UpdateFriendPtAck(int nResult, int nDelatPt)
    {
        if(nResult == 0 || nResult == (Int32)ENetAckResult.ENetAck_AccountAddingFriendPt)
        {
            if(nDelatPt >= 0)
            {
                MSceneData.Instance.mAccountData.nFriendPt += (UInt32)nDelatPt;
            }
            else
            {
                // Friend points are unsigned, so a negative delta is applied to a signed copy and
                // clamped at zero: 5 points with delta -8 gives -3, which is stored as 0.
                Int32 nFP = (Int32)MSceneData.Instance.mAccountData.nFriendPt;
                nFP += nDelatPt;
                MSceneData.Instance.mAccountData.nFriendPt = (UInt32)((nFP>=0) ? nFP : 0);
            }
            if(nDelatPt >= 0)
            {
                string sShowMsg = MLDB.Instance.GetString("UpdateFriendPtAck_DeltaFriendPt");
                if(nResult == (Int32)ENetAckResult.ENetAck_AccountAddingFriendPt)
                {
                    sShowMsg = MLDB.Instance.GetString("UpdateFriendPtAck_GainFriendPtBySayHi");
                }
                sShowMsg = string.Format(sShowMsg, nDelatPt);
                mMigrator.ShowMsg(sShowMsg);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Items are keyed by item id, so each received entry replaces any stored entry with the same
    /// id instead of adding to its count. The old entry is removed first because Dictionary.Add
    /// throws on an existing key.
    /// </summary>
    public void AddItemAck(ItemInventory addedItems)
    {
        foreach(ItemInfo iteminfo in addedItems.ItemList)
        {
            if(MSceneData.Instance.mDictItemInventory.ContainsKey(iteminfo.nItemID))
            {
                MSceneData.Instance.mDictItemInventory.Remove(iteminfo.nItemID);
            }
            MSceneData.Instance.mDictItemInventory.Add(iteminfo.nItemID, iteminfo);
        }

        // Each listening component found on this GameObject is then notified; missing ones are
        // skipped.
        ActionQuestMapController step1 = gameObject.GetComponent("ActionQuestMapController") as ActionQuestMapController;
        if (step1 != null)
        {
            step1.OnItemAdded();
        }

        SeasonBattleSeason step3 = gameObject.GetComponent("SeasonBattleSeason") as SeasonBattleSeason;
        if (step3 != null)
        {
            step3.OnItemAdded();
        }
        
        //主界面，刷新是否有新内容
        MainFunctionScene main = gameObject.GetComponent<MainFunctionScene>();
        if(main != null)
        {
            main.UpdateNewAlarm();
        }
        
        // 战斗界面补药水
        CardBattleController step4 = gameObject.GetComponent("CardBattleController") as CardBattleController;
        if(step4 != null)
        {
            step4.OnHealthItemUsed();
        }
    }

    /// <summary>
    /// Cards are keyed by serial; an already stored serial is kept and not replaced, so repeated
    /// deliveries are ignored.
    /// </summary>
    public void AddCardAck(CardInventory addedCards)
    {
        foreach (CardInfo card in addedCards.CardList)
        {
            if (!MSceneData.Instance.mDictCardInventory.ContainsKey(card.nCardSrl))
            {
                MSceneData.Instance.mDictCardInventory.Add(card.nCardSrl, card);
            }
        }
    }

    /// <summary>
    /// Same keep-existing rule as AddCardAck, keyed by time item serial.
    /// </summary>
    public void AddTimeBaseItemAck(CSNetBase.TimeBaseItemInventory addedTimeItems)
    {
        foreach (CSNetBase.TimeBaseItemInfo timeitem in addedTimeItems.ItemList)
        {
            if (!MSceneData.Instance.mDictTimeBaseItemInventory.ContainsKey(timeitem.nItemSrl))
            {
                MSceneData.Instance.mDictTimeBaseItemInventory.Add(timeitem.nItemSrl, timeitem);
            }
        }
    }

    /// <summary>
    /// The server's post-use record replaces the stored one, using the same replace-by-id rule as
    /// AddItemAck.
    /// </summary>
    public void UseItemAck(ItemInfo usedItem)
    {
        if (MSceneData.Instance.mDictItemInventory.ContainsKey(usedItem.nItemID))
        {
            MSceneData.Instance.mDictItemInventory.Remove(usedItem.nItemID);
        }
        MSceneData.Instance.mDictItemInventory.Add(usedItem.nItemID, usedItem);
    }

    /// <summary>
    /// Removes the card through MSceneData.RemoveCard, only for a serial found in the inventory;
    /// unknown serials are ignored.
    /// </summary>
    public void RemoveCardAck(Int64 nCardSrl)
    {
        if (MSceneData.Instance.mDictCardInventory.ContainsKey(nCardSrl))
        {
            MSceneData.Instance.RemoveCard(nCardSrl);
        }
    }

    /// <summary>
    /// An unknown serial is ignored.
    /// </summary>
    public void RemoveTimeItemAck(Int64 nTimeItemSrl)
    {
        if (MSceneData.Instance.mDictTimeBaseItemInventory.ContainsKey(nTimeItemSrl))
        {
            MSceneData.Instance.mDictTimeBaseItemInventory.Remove(nTimeItemSrl);
        }
    }

    /// <summary>
    /// Releases the wait from the btnItemUse click or Update's auto-use. The health-recover
    /// tutorial ends here on success and on failure alike: the component is destroyed, the step is
    /// reported to the server and marked done locally, so ShowItemUseMsgbox no longer starts it.
    /// </summary>
    public void UseHealthRecoverAck(int nResult)
    {
        mMigrator.SystemDone();

        if (nResult == 0)
        {
            mSoundMgr.PlaySound("yuanqi_full", false);

            // 回复药水等教学Step3
            CardBattleController step2 = gameObject.GetComponent("CardBattleController") as CardBattleController;
            if(step2 != null)
            {
                step2.OnHealthItemUsed();
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }

        if (mTutorial != null && mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_HealthRecover)
        {
            // 回复药水教学结束
            UnityEngine.Object.Destroy(mTutorial);
            mTutorial = null;
            NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstHealthRecover);
            MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstHealthRecover);
        }
    }

    /// <summary>
    /// Only shows the message for the result code; no state changes here.
    /// </summary>
    public void KickAck(int nResult)
    {
        mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
    }

    /// <summary>
    /// Gold gained is the new total minus the stored total when positive, otherwise 0; for example
    /// 1000 to 1350 shows 350. Each sold serial still in the inventory is removed, a message with
    /// the gain is shown, and a CardOperationController, if present, is told the sale finished.
    /// </summary>
    public void SellCardAck(int nResult, Int64 nGMoney, SRLList lSaleCards)
    {
        mMigrator.SystemDone();
        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            uint nMoneyChange = (nGMoney > MSceneData.Instance.mAccountData.nGMoney) ? (uint)(nGMoney - MSceneData.Instance.mAccountData.nGMoney) : 0;
            MSceneData.Instance.mAccountData.nGMoney = nGMoney;
            mUIMainTitleBar.SetGold(MSceneData.Instance.mAccountData.nGMoney.ToString());

            foreach (Int64 nCardSRL in lSaleCards.Srl)
            {
                if (MSceneData.Instance.mDictCardInventory.ContainsKey(nCardSRL))
                {
                    MSceneData.Instance.RemoveCard(nCardSRL);
                }
            }

            string sShowMsg = MLDB.Instance.GetString("SellCardAck_Successed");
            sShowMsg = string.Format(sShowMsg, nMoneyChange);
            mMigrator.ShowMsg(sShowMsg);

            CardOperationController step5 = gameObject.GetComponent("CardOperationController") as CardOperationController;
            if (step5 != null)
            {
                step5.OnSellCardDone();
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Stores the new-mail packet in MSceneData, then refreshes the mail view and the main scene's
    /// new-content marker when they are present.
    /// </summary>
    public void MailNewCameAck(MailNewCame mailNewPack)
    {
        MSceneData.Instance.OnMailNewCameAck(mailNewPack);

        SocialMail step2 = gameObject.GetComponent("SocialMail") as SocialMail;
        if (step2 != null)
        {
            step2.OnMailNewCameAck();
        }
        
        //主界面，刷新是否有新内容
        MainFunctionScene mainscene = gameObject.GetComponent<MainFunctionScene>();
        if(mainscene != null)
        {
            mainscene.UpdateNewAlarm();
        }
    }

    /// <summary>
    /// Also queues a vibration through AppendViberate; Update plays it once mtViberateDelay has
    /// reached zero.
    /// </summary>
    public void FriendNewFriendAck(AccountRecordServerData requestData)
    {
        MSceneData.Instance.OnNewFriendAck(requestData);
		MSceneData.Instance.AppendViberate(0f, false);

        SocialFriend step3 = gameObject.GetComponent("SocialFriend") as SocialFriend;
        if (step3 != null)
        {
            step3.OnNewFriendAck();
        }

        //主界面，刷新是否有新内容
        MainFunctionScene main = gameObject.GetComponent<MainFunctionScene>();
        if (main != null)
        {
            main.UpdateNewAlarm();
        }
    }

    /// <summary>
    /// Updates the friend list in MSceneData and refreshes the friend view when it is present.
    /// </summary>
    public void FriendDelFriendAck(UInt32 nFriendASN)
    {
        MSceneData.Instance.OnFriendDeleteAck(nFriendASN);

        SocialFriend step3 = gameObject.GetComponent("SocialFriend") as SocialFriend;
        if (step3 != null)
        {
            step3.OnFriendDelFriendAck();
        }
    }

    /// <summary>
    /// Same flow as FriendNewFriendAck, for an incoming friend request.
    /// </summary>
    public void FriendNewRequestAck(AccountRecordServerData requestData)
    {
        MSceneData.Instance.OnNewRequestAck(requestData);
		MSceneData.Instance.AppendViberate(0f, false);

        SocialFriend step3 = gameObject.GetComponent("SocialFriend") as SocialFriend;
        if (step3 != null)
        {
            step3.OnNewRequestAck();
        }

        //主界面，刷新是否有新内容
        MainFunctionScene main = gameObject.GetComponent<MainFunctionScene>();
        if (main != null)
        {
            main.UpdateNewAlarm();
        }
    }
    
    /// <summary>
    /// Caches the shop and VIP content, then opens the shop. While the health-recover tutorial is
    /// unfinished and running, it moves on to the buy button of item 11 in the shop.
    /// </summary>
    public void CashShopAck(int nResult, CSNetBase.CashItemList cashShop, CSNetBase.VIPContent vipcontent)
    {
        mMigrator.SystemDone();
        
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            MSceneData.Instance.mCashItemShop = cashShop;
            MSceneData.Instance.mVIPContent = vipcontent;
            ShowCashShop();

            // 教学Step2 点立即恢复
            if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstHealthRecover) && mTutorial != null)
            {
                if (mUICashShop != null)
                {
                    mTutorial.NextStep(mUICashShop.GetItemBuyItemWin(11), null, false);
                }
                else
                {
                    mTutorial.NextStep(null, null, false);
                }
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// An open shop is dropped without RestoreScene, so the scene it hid stays hidden under the
    /// coupon panel; otherwise the scene is hidden here. The list is cached so the CashCouponItem
    /// click can find coupon notes, and any earlier panel is replaced.
    /// </summary>
    public void CashCouponAck(int nResult, CSNetBase.CashCouponList couponList)
    {
        mMigrator.SystemDone();
        
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            if (mUICashShop != null)
            {
                mUICashShop = null;
            }
            else if (gameObject.GetComponent<BaseScene>() != null)
            {
                gameObject.GetComponent<BaseScene>().PauseHideScene();
            }

            MSceneData.Instance.mCashCouponList = couponList;
            mUICashCouponPanel = new DlgCashCouponPanel(BarHeight);
            mUICashCouponPanel.ResetItems(couponList);
            mUICashCouponPanel.ResetVipRanks(MSceneData.Instance.mVIPContent);
            mUICashCouponPanel.SetCallback(this);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// The VIP content is stored before delegating, so CashCouponAck's ResetVipRanks uses the fresh
    /// value; it is stored even when the result is a failure.
    /// </summary>
    public void CashRechargeAck(int nResult, CSNetBase.CashCouponList couponList, CSNetBase.VIPContent vipContent)
    {
        MSceneData.Instance.mVIPContent = vipContent;

        CashCouponAck(nResult, couponList);
    }

    /// <summary>
    /// nCash is the cash left after the purchase. On success, the title bar and any open shop show
    /// it, and the tutorial with talk id 100200 moves to the shop's back button. On
    /// ENetAck_CashNotEnough the error is shown and the recharge page is requested straight away,
    /// which works because SystemDone above has cleared the wait.
    /// </summary>
    public void BuyCashItemAck(int nResult, Int64 nCash)
    {
        mMigrator.SystemDone();
        
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            int nCashChange = (int)(MSceneData.Instance.mAccountData.nCash - nCash);
            MSceneData.Instance.mAccountData.nCash = nCash;
            mUIMainTitleBar.SetDollar(MSceneData.Instance.mAccountData.nCash.ToString());
            if(mUICashShop != null)
            {
                mUICashShop.SetCash(MSceneData.Instance.mAccountData.nCash);
            }
            mMigrator.ShowMsgByMsgID("BuyCashItemAck_Success", false);
            
            // 教学Step3 点后退
            mSoundMgr.PlaySound("get_goldeexp", false);
            if (mTutorial != null && mTutorial.nStartTalkId == 100200)
            {
                if (mUICashShop != null)
                {
                    mTutorial.NextStep(mUICashShop.GetBackBtnWin(), null, false);
                }
                else
                {
                    mTutorial.NextStep(null, null, false);
                }
            }
        }
        else if (nResult == (Int32)ENetAckResult.ENetAck_CashNotEnough)
        {
            // 弹框提示钻石不足然后去充值
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            if (!mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.CashRechargeReq();
                mMigrator.SystemWait();
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Same as the success path of BuyCashItemAck, but with no tutorial step and no switch to
    /// recharge when cash is short.
    /// </summary>
    public void BuyVipPackAck(int nResult, Int64 nCash)
    {
        mMigrator.SystemDone();

        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            int nCashChange = (int)(MSceneData.Instance.mAccountData.nCash - nCash);
            MSceneData.Instance.mAccountData.nCash = nCash;
            mUIMainTitleBar.SetDollar(MSceneData.Instance.mAccountData.nCash.ToString());
            if (mUICashShop != null)
            {
                mUICashShop.SetCash(MSceneData.Instance.mAccountData.nCash);
            }
            mMigrator.ShowMsgByMsgID("BuyCashItemAck_Success", false);
            mSoundMgr.PlaySound("get_goldeexp", false);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Passes both invitee counts to BaseScene, which shows the invite page.
    /// </summary>
    public void InviteStatusAck(int nResult, UInt32 nInviteeCnt, UInt32 nLv10InviteeCnt)
    {
        mMigrator.SystemDone();
        
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            BaseScene basescene = gameObject.GetComponent<BaseScene>();
            if (basescene != null)
            {
                basescene.ShowSocialInvite(nInviteeCnt, nLv10InviteeCnt);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }
    
    /// <summary>
    /// Stores the saved short resume in the local records and shows it in BaseScene.
    /// </summary>
    public void PersonalShortResumeAck(int nResult, string sShortResume)
    {
        mMigrator.SystemDone();
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            MSceneData.Instance.mMyRecords.sShortResume = sShortResume;
            
            BaseScene basescene = gameObject.GetComponent<BaseScene>();
            if (basescene != null)
            {
                basescene.SetShortResume(sShortResume);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Finishes the first platform's payment flow started by the coupon clicks. The server's order
    /// id, user id, token and notify URI go to the SDK component's NotFixedPay together with the
    /// character name. The platform is checked again, so on other platforms a success does nothing.
    /// </summary>
    public void GetAccessInfo360Ack(int nResult, Int64 nOrderId, string sQihooUserId, string sAccessToken, string sNotiUri)
    {
       mMigrator.SystemDone();
        
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
            {
                mQihooGameSDK.NotFixedPay(nOrderId.ToString(), sQihooUserId, sAccessToken, sNotiUri, MSceneData.Instance.mAccountData.sCharName);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }
    
    /// <summary>
    /// Only shows the message for the result code.
    /// </summary>
    public void InformAntiAddictStatus(int nResult)
    {
        mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
    }

    /// <summary>
    /// Clears the stored random boss node only when it is the node just rewarded, so a different
    /// stored node is kept.
    /// </summary>
    public void InformRandomBossRewarded(Int64 nNodeSrl, string sBossName)
    {
        string text = MLDB.Instance.GetString("RandomBoss_RewardInform");
        text = string.Format(text, sBossName);
        mMigrator.ShowMsg(text, false);

        if (MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl == nNodeSrl)
        {
            MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl = 0;
        }

        CardBattleController step1 = gameObject.GetComponent("CardBattleController") as CardBattleController;
        if (step1 != null)
        {
            step1.OnRandomBossTaked(nNodeSrl);
        }
    }

    /// <summary>
    /// Hands the server's order to the platform pay call. The first branch passes the order id in
    /// the callback string "customOrderId=" followed by the id.
    /// </summary>
    public void StartRechargeAck(int nResult, UInt32 nAmount, Int64 nOrderId, string sNotiUrl)
    {
        mMigrator.SystemDone();
        
        if(nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
            {
                // 发送支付请求
                string sCBInfo = "customOrderId=" + nOrderId.ToString();
                UCGameSdk.pay(true, nAmount, UCConfig.serverid, MSceneData.Instance.mAccountData.nASN.ToString(),
                    MSceneData.Instance.mAccountData.sCharName, MSceneData.Instance.GetTeamLevel().ToString(),
                    sCBInfo, string.Empty);
            }
            else if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
            {

                // The cast keeps only the low 32 bits of the order id, and the callback string is
                // that value in lowercase hex; for example, order 255 gives "ff".
                UInt32 nCBInfo = (UInt32)nOrderId;
                //发送支付请求
                string sCBInfo = string.Format("{0:x}",nCBInfo);
                MYSdk.pay(sCBInfo, (int)nAmount, sNotiUrl);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// The level-too-low result gets its own message, formatted with the minimum level required;
    /// other failures use the generic error box.
    /// </summary>
    public void TakeGiftPackAck(int nResult, UInt32 nMinLv)
    {
        mMigrator.SystemDone();

        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            mMigrator.ShowMsgByMsgID("TakeGiftPackAck_Successed");
        }
        else if (nResult == (Int32)ENetAckResult.ENetAck_GiftPack_InvalidLevel)
        {
            string sErrMsg = MLDB.Instance.GetString("ENetAck_GiftPack_InvalidLevel");
            sErrMsg = string.Format(sErrMsg, nMinLv);
            mMigrator.ShowMsg(sErrMsg);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Replaces the used pack's item record by id, adds each new card serial not already held, then
    /// passes the gained cards to the main scene.
    /// </summary>
    public void OpenCardPackAck(int nResult, ItemInfo usedItem, CardInventory gainCards)
    {
        mMigrator.SystemDone();
        if (nResult == (int)ENetAckResult.ENetAck_Successed)
        {
            if (MSceneData.Instance.mDictItemInventory.ContainsKey(usedItem.nItemID))
            {
                MSceneData.Instance.mDictItemInventory.Remove(usedItem.nItemID);
            }
            MSceneData.Instance.mDictItemInventory.Add(usedItem.nItemID, usedItem);

            foreach (CardInfo card in gainCards.CardList)
            {
                if (!MSceneData.Instance.mDictCardInventory.ContainsKey(card.nCardSrl))
                {
                    MSceneData.Instance.mDictCardInventory.Add(card.nCardSrl, card);
                }
            }

            if (gameObject.GetComponent<MainFunctionScene>() != null)
            {
                gameObject.GetComponent<MainFunctionScene>().OnOpenCardpack(gainCards);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Only releases the wait and reports a failure.
    /// </summary>
    public void UseShieldItemAck(int nResult)
    {
        mMigrator.SystemDone();

        if (nResult != (Int32)ENetAckResult.ENetAck_Successed)
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Forwards the quest type to CardMainSceneController when it is present.
    /// </summary>
    public void TakeDailyQuestRewardAck(int nResult, UInt32 nQuestType)
    {
        mMigrator.SystemDone();
        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            if (gameObject.GetComponent<CardMainSceneController>() != null)
            {
                gameObject.GetComponent<CardMainSceneController>().OnTakeDailyQuestReward(nQuestType);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Forwards the bonus id to CardMainSceneController when it is present.
    /// </summary>
    public void TakeRechargeBonusAck(int nResult, UInt32 nID)
    {
        mMigrator.SystemDone();
        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            if (gameObject.GetComponent<CardMainSceneController>() != null)
            {
                gameObject.GetComponent<CardMainSceneController>().OnTakeRechargeBonus(nID);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }

    }

    /// <summary>
    /// Forwards the updated record to CardMainSceneController when it is present.
    /// </summary>
    public void TakeAccomplishmentAck(int nResult, AccomplishmentInfo updatedItem)
    {
        mMigrator.SystemDone();
        if (nResult == (Int32)ENetAckResult.ENetAck_Successed)
        {
            if (gameObject.GetComponent<CardMainSceneController>() != null)
            {
                gameObject.GetComponent<CardMainSceneController>().OnTakeAccomplishment(updatedItem);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Registers the stub first, then picks up the sibling components. The title bar values are
    /// filled only when a character name is already known; otherwise the Ack methods fill them
    /// later. The SDK component for the current platform is reused if present and added if not.
    /// </summary>
    private void Start()
    {
        mNetStubBaseInfo = new GameBaseInfoStub(this);
        NetworkManager.Instance.AddStub(mNetStubBaseInfo);
        
        mMigrator = GetComponent<SceneMigrator>();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
        
        mUIMainTitleBar = new DlgMainTitleBar();
        mUIMainTitleBar.SetCallback(this);

        if(MSceneData.Instance.mAccountData.sCharName != null)
        {
            mUIMainTitleBar.SetId(MSceneData.Instance.mAccountData.sCharName);
            UpdateEnergy();
            mUIMainTitleBar.SetVipRank(MSceneData.Instance.mMyRecords.nVipRank);
            mUIMainTitleBar.SetRank(MSceneData.Instance.mAccountData.nRank.ToString());
            mUIMainTitleBar.SetGold(MSceneData.Instance.mAccountData.nGMoney.ToString());
            mUIMainTitleBar.SetDollar(MSceneData.Instance.mAccountData.nCash.ToString());
            UpdateExp();
        }

        if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
        {
            mQihooGameSDK = gameObject.GetComponent<QihooGameSDK>();
            if(mQihooGameSDK == null)
            {
                mQihooGameSDK = gameObject.AddComponent<QihooGameSDK>();
            }
        }
        else if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
        {
            mUCCallbackMessage = gameObject.GetComponent<UCCallbackMessage>();
            if(mUCCallbackMessage == null)
            {
                mUCCallbackMessage = gameObject.AddComponent<UCCallbackMessage>();
            }
        }
        else if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
        {
            mMYCallbackMsg = gameObject.GetComponent<MYCallbackMsg>();
            if(mMYCallbackMsg == null)
            {
                mMYCallbackMsg = gameObject.AddComponent<MYCallbackMsg>();
            }
        }
    }
    
    /// <summary>
    /// Unregisters the stub, so the network layer no longer calls this component after it is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        NetworkManager.Instance.RemoveStub(mNetStubBaseInfo);
    }

    /// <summary>
    /// Set by the btnCashItemBuy and btnVIPPackBuy clicks to the id just requested.
    /// </summary>
    private UInt32 mPendingBuyItem = 0;

    /// <summary>
    /// Per-frame work, in this order: vibration, the health refresh countdown, auto-use of item 11,
    /// clearing the level-up dialog, and camera shake.
    /// </summary>
    private void Update()
    {
        //震动处理
        if (MSceneData.Instance.mbPendingViberate &&
            MSceneData.Instance.mtViberateDelay <= 0f)
        {
            // A pending vibration fires once its delay has counted down to zero; a camera shake is
            // added only when mbViberateCamera is set.
            MSceneData.Instance.mbPendingViberate = false;
            MSceneData.Instance.mtViberateDelay = 0f;
            Handheld.Vibrate();
            if (MSceneData.Instance.mbViberateCamera)
            {
                DoShakeCamera();
            }
        }
        else if (MSceneData.Instance.mtViberateDelay > 0f)
        {
            // The delay keeps counting down even with no vibration pending; its value matters only
            // while one is pending.
            MSceneData.Instance.mtViberateDelay -= Time.deltaTime;
        }

        // Seconds left until the next health refresh: the server's fNextUpdate minus the time
        // since the last UpdateHealthAck, so 60 with 45 seconds passed leaves 15. A stored value
        // of zero or less, or a countdown that has run out, sends UpdateHealthReq; while a request
        // is waiting, this is tried again on each frame.
        float fNextUpdate = 0f;
        if (MSceneData.Instance.mAccountData.fNextUpdate > 0f)
        {
            TimeSpan timepass = DateTime.Now.Subtract(MSceneData.Instance.mHealthUpdateTime);
            fNextUpdate = MSceneData.Instance.mAccountData.fNextUpdate - (float)timepass.TotalSeconds;
        }
        if(MSceneData.Instance.mAccountData.fNextUpdate <= 0f ||
            fNextUpdate <= 0f)
        {
            if(!mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.UpdateHealthReq();
                mMigrator.SystemWait();
            }
        }
        
        // Auto-use applies only to an item 11 box opened with bCheckAuto while auto-recover is on.
        // If the item must be bought, auto-recover is switched off instead. Otherwise the box
        // fades out, and once the fade ends the use request is sent and the box closes.
        if(mUIItemUseMsgbox != null && mUIItemUseMsgbox.ItemId == 11 &&
            mUIItemUseMsgbox.CheckAuto && MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Recover))
        {
            if(!mUIItemUseMsgbox.IsFading)
            {
                if (mUIItemUseMsgbox.IsNeedBuy())
                {
                    MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_Recover);
                    mUIItemUseMsgbox.UpdateCheckBox();
                }
                else
                {
                    mUIItemUseMsgbox.StartFadeOut();
                }
            }
            else if(mUIItemUseMsgbox.IsFadeOut() && !mMigrator.IsSystemWait)
            {
                // Sent from here rather than from a click; UseHealthRecoverAck still handles the
                // reply and releases the wait.
                NetworkManager.Instance.UseHealthRecoverReq();
                mMigrator.SystemWait();
                mUIItemUseMsgbox = null;
            }
        }

        // The dialog is dropped only after it stops being alive and then a left click or the
        // TalkWalk auto option is seen.
        if (mUILevelUp != null)
        {
            if (!mUILevelUp.IsAlive())
            {
                if (Input.GetMouseButtonDown(0) || MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_TalkWalk))
                    mUILevelUp = null;
            }
        }

        // The shake runs last, so a shake started by this frame's vibration moves the camera in
        // the same frame.
        UpdateCamera();
    }

    /// <summary>
    /// Draws in a fixed order, so later dialogs paint over earlier ones. Input goes only to a
    /// running tutorial. Otherwise nothing gets input while migrating, modal or waiting, and an
    /// open coupon confirm box takes input on its own.
    /// </summary>
    private void OnGUI()
    {
        if (!mbShowGUI)
            return;

        // Lower GUI.depth values draw on top of other scripts' OnGUI output, so this value sets
        // where the whole layer sits among them.
        GUI.depth = 6;

        if (mUIMainTitleBar != null)
        {
            mUIMainTitleBar.OnDraw();
        }
        if(mUIItemUseMsgbox != null)
        {
            mUIItemUseMsgbox.OnDraw();
        }
        if (mUILevelUp != null)
        {
            mUILevelUp.OnDraw();
        }
        if (mUICashShop != null)
        {
            // A full-screen box is drawn first so the scene beneath is covered while the shop, or
            // the coupon panel below, is open.
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUI.skin.GetStyle("box"));
            mUICashShop.OnDraw();
        }
        if(mUICashCouponPanel != null)
        {
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUI.skin.GetStyle("box"));
            mUICashCouponPanel.OnDraw();
        }
        if(mUICashCouponConfirm != null)
        {
            mUICashCouponConfirm.OnDraw();
        }
        // MGUIManager draws its own windows after the dialogs here.
        MGUIManager.Instance.OnDraw();

        if(mTutorial != null)
        {
            mTutorial.OnDrawGUI();
            mTutorial.OnInput();
        }
        else if(!mMigrator.IsMigrating && !mMigrator.IsModal && !mMigrator.IsSystemWait)
        {
            if(mUICashCouponConfirm != null)
            {
                mUICashCouponConfirm.OnInput();
            }
            else
            {
                // The title bar ignores input whenever any Tutorial1 is on the object, including
                // one this class did not create.
                if(mUIMainTitleBar != null && GetComponent<Tutorial1>() == null)
                {
                    mUIMainTitleBar.OnInput();
                }
                if(mUIItemUseMsgbox != null)
                {
                    mUIItemUseMsgbox.OnInput();
                }
                if (mUILevelUp != null)
                {
                    mUILevelUp.OnInput();
                }
                if (mUICashShop != null)
                {
                    mUICashShop.OnInput();
                }
                if (mUICashCouponPanel != null)
                {
                    mUICashCouponPanel.OnInput();
                }
            }
        }
    }

    /// <summary>
    /// On regaining focus, health is refreshed at once instead of waiting for Update's countdown,
    /// if no request is already waiting.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if(focusStatus)
        {
            if(!mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.UpdateHealthReq();
                mMigrator.SystemWait();
            }
        }
    }
}
