/*
 * Runs the friend-point shop screen: an item list, plus a board showing the player's friend
 * points. A buy click checks the item's price against the local balance before asking
 * SocialController to send the purchase request. OnBuyFriendPtItemSuccess refreshes the board from
 * MSceneData and shows a success message. Any other click name is forwarded to the controller.
 */
using System;
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using CSNetBase;

public class SocialShop : MonoBehaviour, IGUICallback
{
    SceneMigrator mMigrator;
    BaseInfoMgr mBaseInfoMgr;
    SoundMgr mSoundMgr;
    SocialController mParentController;

    DlgSocialFriendPtShop mUISocialFriendPtShop;
    DlgSocialFriendPtBoard mUISocialFriendPtBoard;

    public float mVerticalMargin;
    public float mHorizonMargin;

    /// <summary>
    /// Shows whatever nFriendPt holds when called, so the balance must already be updated before
    /// this runs.
    /// </summary>
    public void OnBuyFriendPtItemSuccess()
    {
        if (mUISocialFriendPtBoard != null)
        {
            mUISocialFriendPtBoard.SetFriendPonit(MSceneData.Instance.mAccountData.nFriendPt);
        }
        mMigrator.ShowMsgByMsgID("BuyFriendPtItemSuccess");
    }

    public bool OnClicked(string winName, Int64 param)
    {
        mSoundMgr.PlaySound("btn_click", false);
        if (winName == "btnItemFriendPtBuy")
        {
            UInt32 itemID = (UInt32)param;
            UInt32 shopPrice = MSceneData.Instance.GetFriendShopItemPrice(itemID);
            // A price of 0 is rejected the same way as an unaffordable one. For example, a price
            // of 50 with 40 points shows the insufficient message, while 50 points sends the
            // request.
            if (shopPrice > 0 && shopPrice <= MSceneData.Instance.mAccountData.nFriendPt)
            {
                mParentController.SendBuyFriendPtItemReq(itemID);
            }
            else
            {
                // The message id is the enum member's name.
                mMigrator.ShowMsgByMsgID(ENetAckResult.ENetAck_InSufficientFriendPt.ToString());
            }
        }
        else if (mParentController != null)
        {
            mParentController.OnClicked(winName, param);
        }

        return true;
    }

    void Awake()
    {
        mMigrator = gameObject.GetComponent<SceneMigrator>();
        mParentController = gameObject.GetComponent<SocialController>();
        mBaseInfoMgr = gameObject.GetComponent<BaseInfoMgr>();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
    }
    void OnDestroy()
    {
    }
    void Start()
    {
        // Forced to 0 here, which overrides any value set on the component.
        mHorizonMargin = 0.0f;

        //friend shop
        mUISocialFriendPtShop = new DlgSocialFriendPtShop(mVerticalMargin, mHorizonMargin);
        mUISocialFriendPtShop.ResetItems(MSceneData.Instance.mFriendShop);
        mUISocialFriendPtShop.SetCallback(this);
        mUISocialFriendPtShop.MoveIn();

        mUISocialFriendPtBoard = new DlgSocialFriendPtBoard(mVerticalMargin);
        mUISocialFriendPtBoard.SetFriendPonit(MSceneData.Instance.mAccountData.nFriendPt);
        mUISocialFriendPtBoard.MoveIn();
    }
    void Update()
    {
        if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }
    }

    void OnGUI()
    {
        GUI.depth = (8);
        if (mUISocialFriendPtShop != null)
        {
            mUISocialFriendPtShop.OnDraw();
        }

        if (mUISocialFriendPtBoard != null)
        {
            mUISocialFriendPtBoard.OnDraw();
        }

        // The board is only drawn; only the shop list takes input.
        if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }

        if (mUISocialFriendPtShop != null)
        {
            mUISocialFriendPtShop.OnInput();
        }
    }
}
