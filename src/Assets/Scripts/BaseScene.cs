/*
 * Base behaviour for a scene. Awake adds its own SoundMgr, SceneMigrator and BaseInfoMgr
 * components to the GameObject. Start then sets the camera to a pixel-space view and builds a
 * background sprite from a GUI window resource. Update and OnGUI run the subclass hooks OnUpdate,
 * OnDrawGUI and OnInput only when the pause-hide flag and the migrator's migrating, modal and
 * purging states allow it. The scene also hosts a self-info dialog with an optional leader card
 * and a social-invite component that hand off to each other: when an invite completes, Update
 * destroys it and reopens the info dialog.
 */
using UnityEngine;
using MGUIElements;

public class BaseScene : MonoBehaviour, IGUICallback
{
    /// <summary>
    /// Can be set in the inspector; if it is left null, Start falls back to Camera.main before
    /// anything uses it.
    /// </summary>
    public Camera mCamera;
    /// <summary>
    /// These three are added in Awake rather than looked up, so each BaseScene owns its own
    /// instances, and BaseSceneComponent finds these same components on the GameObject.
    /// </summary>
    protected SceneMigrator mMigrator;
    protected BaseInfoMgr mBaseInfoMgr;
    protected SoundMgr mSoundMgr;

    /// <summary>
    /// Created by InitBackground and destroyed in OnDestroy; mBackground stays null if the prefab
    /// or its BackgroundSprite could not be obtained.
    /// </summary>
    protected GameObject mBackgroundObj;
    protected BackgroundSprite mBackground;

    /// <summary>
    /// Non-null while the self-info dialog is open; OnGUI then draws it and skips OnDrawGUI and
    /// OnInput entirely.
    /// </summary>
    protected MGUIWindows.DlgSocialUserDetail mUIMyInfo;
    /// <summary>
    /// Gift-code dialog stacked over the info dialog; while it is non-null it receives input
    /// instead of mUIMyInfo.
    /// </summary>
    protected MGUIWindows.DlgTakeGiftPack mDlgTakeGiftPack;

    /// <summary>
    /// Its presence also marks the info view as already shown, which makes ShowMyInfo return early.
    /// </summary>
    protected GameObject mLeaderCardObj;
    protected BattleCard mLeaderCard;

    /// <summary>
    /// Added as a component by ShowSocialInvite; once its mbCompleted is set, Update destroys it
    /// and calls ShowMyInfo.
    /// </summary>
    SocialInvite mSocialInvite;

    /// <summary>
    /// While true, Update skips OnUpdate and OnGUI skips OnInput, but an open info dialog is still
    /// drawn.
    /// </summary>
    protected bool mbPauseHide = false;
    public virtual void OnPauseHideScene()
    {
    }

	/// <summary>
	/// The subclass hook runs before the flag is set, then any invite and the info dialog are
	/// dropped, so a paused scene has neither open.
	/// </summary>
	public void PauseHideScene()
	{
        OnPauseHideScene();
        mbPauseHide = true;

        if (mSocialInvite != null) {
            Destroy(mSocialInvite);
            mSocialInvite = null;
        }

        ClearMyInfo();
	}

    public virtual void OnRestoreScene()
    {
    }
	
	/// <summary>
	/// Only clears the flag after the hook; the info dialog that PauseHideScene cleared is not
	/// reopened here.
	/// </summary>
	public void RestoreScene()
	{
        OnRestoreScene();
		
		mbPauseHide = false;
	}

    protected virtual float GetScreenScale(float designSize)
    {
        // Scales a size laid out for a 960-pixel-wide screen to the current width; e.g. 100 on a
        // 1920-wide screen gives 100 * 2 = 200, and the float literal keeps the ratio from
        // truncating.
        return (designSize * (Screen.width / 960.0f));
    }

    public BackgroundSprite GetBackgroundSprite()
    {
        return mBackground;
    }

    /// <summary>
    /// Does nothing if the window resource is missing; otherwise the prefab is placed at the screen
    /// centre, which is the middle of the view Start sets up, and sized to the resource's pixel
    /// size.
    /// </summary>
    protected void InitBackground(string sGroup, string sElement)
    {
        MGUIElements.MImageDisplay disp = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (disp != null)
        {
            // Screen.width / 2 is integer division, so an odd width such as 961 gives 480 before
            // the conversion to float.
            Vector3 v = new Vector3(Screen.width / 2, Screen.height / 2, 1.0f);
            mBackgroundObj = Instantiate(Resources.Load("Cards/CardBattleBackground"), v, Quaternion.identity) as GameObject;
            if (mBackgroundObj != null)
            {
                mBackground = mBackgroundObj.GetComponent<BackgroundSprite>();
                if (mBackground != null)
                {
                    mBackground.InitSprite(disp.pixelSize.x, disp.pixelSize.y, 1.0f);
                    mBackground.SetSpriteTexture(disp);
                }
            }
        }
    }

    /// <summary>
    /// Default group and element; subclasses can override this to pick another background.
    /// </summary>
    protected virtual void InitBackground()
    {
        InitBackground("Card_Background", "main_bg1");        
    }   

    /// <summary>
    /// Only drops the dialog reference, and destroys the leader card if one exists; PurgeImgRes is
    /// called only in that case.
    /// </summary>
    public void ClearMyInfo()
    {
        mUIMyInfo = null;

        if (mLeaderCardObj != null)
        {
            Destroy(mLeaderCardObj);
            mLeaderCardObj = null;
            mLeaderCard = null;

            mMigrator.PurgeImgRes();
        }
    }

    /// <summary>
    /// An existing leader card means the info view is already up, so nothing is rebuilt.
    /// </summary>
    public virtual void ShowMyInfo()
    {
        // Already show item;
        if (mLeaderCardObj != null)
        {
            return;
        }

        // With an invite open, it is only marked completed; Update then destroys it and calls back
        // here on a later frame to build the dialog.
        if (mSocialInvite != null) {
            mSocialInvite.mbCompleted = true;
            return;
        }

        // The record is rebuilt from MSceneData each time it is needed; SetShortResume and
        // OnClicked repeat the same steps.
        mUIMyInfo = new MGUIWindows.DlgSocialUserDetail(0, mBaseInfoMgr.BarHeight);
        CSNetBase.AccountRecordServerData rec = new CSNetBase.AccountRecordServerData();
        rec.nASN = MSceneData.Instance.mAccountData.nASN;
        rec.records = MSceneData.Instance.mMyRecords;
        mUIMyInfo.SetData(MGUIWindows.DlgSocialUserDetail.EShowItem.EItem_MyInfo, rec);
        mUIMyInfo.SetCallback(this);

        // With a leader card ID of 0 no card is made and mLeaderCardObj stays null, so a later
        // call builds the dialog again.
        if (rec.records.nLeaderCardID > 0)
        {
            // Create Image
            mLeaderCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
            if (mLeaderCardObj != null)
            {
                mLeaderCard = mLeaderCardObj.GetComponent<BattleCard>();
                if (mLeaderCard != null)
                {
                    mLeaderCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
                    mLeaderCard.SetCardID(rec.records.nLeaderCardID);
                }
            }
        }
    }

    /// <summary>
    /// Closes the info view first, then adds the invite on this GameObject with the counts it shows
    /// and the info bar height as its vertical margin.
    /// </summary>
    public void ShowSocialInvite(uint nInviteeCnt, uint nLv10InviteeCnt) {
        ClearMyInfo();
        mSocialInvite = gameObject.AddComponent("SocialInvite") as SocialInvite;
        mSocialInvite.mVerticalMargin = mBaseInfoMgr.BarHeight;
        mSocialInvite.mnInviteeCnt = nInviteeCnt;
        mSocialInvite.mnLv10InviteeCnt = nLv10InviteeCnt;
    }

    /// <summary>
    /// Refreshes the open dialog from MSceneData.mMyRecords and does nothing while the dialog is
    /// closed.
    /// </summary>
    public void SetShortResume(string sShortResume)
    {
        if (mUIMyInfo != null)
        {
            CSNetBase.AccountRecordServerData rec = new CSNetBase.AccountRecordServerData();
            rec.nASN = MSceneData.Instance.mAccountData.nASN;
            rec.records = MSceneData.Instance.mMyRecords;
            mUIMyInfo.SetData(MGUIWindows.DlgSocialUserDetail.EShowItem.EItem_MyInfo, rec);
            mUIMyInfo.SetCallback(this);
        }
    }
    
    #region IGUICallback Members
    /// <summary>
    /// Returns true when the click is consumed; the edit, invite and confirm-code branches fall
    /// through to false.
    /// </summary>
    public virtual bool OnClicked(string winName, long param)
    {
        if (winName == "btnUserDetailEditMyInfo")
        {
            mSoundMgr.PlaySound("btn_click", false);
            if (mUIMyInfo != null)
            {
                // param 4 starts editing and 5 submits; any other value only plays the click
                // sound.
                if (param == 4)
                {
                    mUIMyInfo.StartEditResume();
                }
                else if (param == 5)
                {
                    string sInputText = mUIMyInfo.GetEditShortResume();
                    // A resume longer than 25 characters is refused with a message and the editor
                    // is left as it is; e.g. 26 characters shows the error.
                    if (sInputText.Length > 25)
                    {
                        mMigrator.ShowMsgByMsgID("SocialPersonal_InvalidResumeLength");
                        return true;
                    }

                    // An empty entry sends nothing and resets the dialog to the stored records.
                    if (sInputText.Length < 1)
                    {
                        CSNetBase.AccountRecordServerData rec = new CSNetBase.AccountRecordServerData();
                        rec.nASN = MSceneData.Instance.mAccountData.nASN;
                        rec.records = MSceneData.Instance.mMyRecords;
                        mUIMyInfo.SetData(MGUIWindows.DlgSocialUserDetail.EShowItem.EItem_MyInfo, rec);
                        return true;
                    }

                    // Text that the GUI font cannot render is refused before any request is sent.
                    if (!MGUIManager.Instance.HasFont(sInputText))
                    {
                        mMigrator.ShowMsgByMsgID("InvalidAccountNameFont");
                        return true;
                    }

                    NetworkManager.Instance.PersonalShortResumeReq(sInputText);
                    mMigrator.SystemWait();
                }
            }
        }
        else if (winName == "btnUserDetailFriend")
        {
            // The gift dialog is created once; clicking again while it is open does nothing.
            if (mDlgTakeGiftPack == null)
            {
                mDlgTakeGiftPack = new MGUIWindows.DlgTakeGiftPack();
                mDlgTakeGiftPack.SetCallback(this);
            }
            return true;
        }
        else if (winName == "btnUserDetailBack")
        {
            mSoundMgr.PlaySound("btn_click", false);
            ClearMyInfo();
            RestoreScene();
            return true;
        }
        else if (winName == "btnUserDetailInviteFriend") {
            mSoundMgr.PlaySound("btn_click", false);
            // The IsSystemWait check keeps a second request from going out while one is pending.
            if (!mMigrator.IsSystemWait) {
                NetworkManager.Instance.InviteStatusReq();
                mMigrator.SystemWait();
            }
        }
        else if (winName == "BtnConfirmCode")
        {
            if (mDlgTakeGiftPack != null)
            {
                mSoundMgr.PlaySound("btn_click", false);
                string sGiftCode = mDlgTakeGiftPack.mGiftCodeEdit.GetText();

                // Only codes of exactly 8 characters are sent; any other length shows the
                // invalid-code error without a request.
                if (sGiftCode.Length != 8)
                {
                    mMigrator.ShowNetErrorMsgBox(ENetAckResult.ENetAck_GiftPack_InvalidCode);
                }
                else
                {
                    if (!mMigrator.IsSystemWait)
                    {
                        NetworkManager.Instance.TakeGiftPackReq(sGiftCode);
                        mMigrator.SystemWait();
                    }
                }
            }
            // Reached on every confirm, sent or not, so the gift dialog always closes and the info
            // dialog takes input again.
            mDlgTakeGiftPack = null;            
        }
        else if (winName == "TakeGiftPack")
        {
            mDlgTakeGiftPack = null;
        }

        return false;
    }
    #endregion
    
    protected virtual void OnAwake()
    {
    }

    protected virtual void OnSceneDestroy()
    {
    }

    /// <summary>
    /// Attaches the background sound to the camera's GameObject, so mCamera must already be set,
    /// which Start does before calling this.
    /// </summary>
    protected virtual void OnStart(string sBackgdSound)
    {
        mSoundMgr.RegistToListener(mCamera.gameObject, sBackgdSound);        
    }

    protected virtual void OnUpdate()
    {        
    }

    protected virtual bool OnDrawGUI()
    {
        return false;
    }

    protected virtual void OnInput()
    {        
    }

    /// <summary>
    /// The managers are added before OnAwake, so overrides can use them.
    /// </summary>
    void Awake()
    {
        mSoundMgr = gameObject.AddComponent("SoundMgr") as SoundMgr;
        mMigrator = gameObject.AddComponent("SceneMigrator") as SceneMigrator;
        mBaseInfoMgr = gameObject.AddComponent("BaseInfoMgr") as BaseInfoMgr;
        OnAwake();
    }

    /// <summary>
    /// Destroys the objects this scene created before running the subclass hook.
    /// </summary>
    void OnDestroy()
    {
        if (mBackgroundObj != null)
        {
            Destroy(mBackgroundObj);
        }

        if (mLeaderCardObj != null)
        {
            Destroy(mLeaderCardObj);
            mLeaderCard = null;
        }

        if (mSocialInvite != null) {
            Destroy(mSocialInvite);
            mSocialInvite = null;
        }

        OnSceneDestroy();
    }

    void Start()
    {
        if (mCamera == null)
        {
            mCamera = Camera.main;
        }
        // Half the screen height as orthographic size, with the camera at the screen centre, maps
        // one world unit to one pixel with the origin at the bottom-left; e.g. on 960x640 the
        // camera sits at (480,320) and sees 0..960 by 0..640.
        mCamera.orthographicSize = Screen.height / 2;
        mCamera.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, -10.0f);
        // A subclass's OnStart runs before the background exists.
        OnStart("main");

        // Init Background
        InitBackground();        
    }

    void Update()
    {
        // While the migrator purges, nothing runs, not even the invite check.
        if (mMigrator.IsPurging)
        {
            return;
        }

        // A completed invite is destroyed, its image resources are purged and the info dialog is
        // reopened.
        if (mSocialInvite != null && mSocialInvite.mbCompleted) {
            if (mSocialInvite != null) {
                Destroy(mSocialInvite);
                mSocialInvite = null;
                mMigrator.PurgeImgRes();
            }
            ShowMyInfo();
        }
        
        // OnUpdate is held back while the scene is paused, migrating or modal.
        if (mbPauseHide || mMigrator.IsMigrating || mMigrator.IsModal)
        {
            return;
        }

        OnUpdate();
    }

    void OnGUI()
    {
        // Sets this script's OnGUI draw order among other OnGUI scripts; lower depths draw on top.
        GUI.depth = 8;

        // The open info dialog takes over the whole GUI pass; the gift dialog, if present, gets
        // input in its place.
        if (mUIMyInfo != null)
        {
            mUIMyInfo.OnDraw();

            if (mDlgTakeGiftPack != null)
            {
                mDlgTakeGiftPack.OnDraw();
                mDlgTakeGiftPack.OnInput();
            }
            else
            {
                mUIMyInfo.OnInput();
            }


            return;
        }

        // A subclass that returns true from OnDrawGUI has handled input itself, so OnInput is
        // skipped.
        if (OnDrawGUI())
        {
            return;
        }

        // Input is also blocked while BaseInfoMgr is showing an item.
        if (mbPauseHide || mMigrator.IsMigrating || mMigrator.IsModal || mMigrator.IsPurging || mBaseInfoMgr.IsShowItem)
        {
            return;
        }

        OnInput();
    }
}
