/*
 * Runs the friend-invite screen. In Start it builds one invite dialog and fills it with the two
 * invitee counts. OnGUI then draws that dialog and passes input to OnClicked. The back button sets
 * mbCompleted. On the 360 platform, the share button saves a screenshot, hands its path to the
 * Qihoo SDK and puts the migrator into system wait; Update polls the SDK each frame and releases
 * the wait once the screenshot is reported done. On the UC platform, Start shows the SDK float
 * button and OnDestroy hides it.
 */
using System;
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using CSNetBase;

public class SocialInvite : MonoBehaviour,IGUICallback
{
    SceneMigrator mMigrator;
    BaseInfoMgr mBaseInfoMgr;
    SoundMgr mSoundMgr;

    DlgSocialFriendInvite mUISocialFriendInvite;

    public float mVerticalMargin;

    public UInt32 mnInviteeCnt;
    public UInt32 mnLv10InviteeCnt;

    /// <summary>
    /// Set to true only by the back button; nothing in this class sets it back to false.
    /// </summary>
    public bool mbCompleted;
    //For 360 ScreenShot
    private QihooGameSDK mQihooGameSDK;

    public bool OnClicked(string winName, Int64 param)
    {
        mSoundMgr.PlaySound("btn_click", false);
        if (winName == "btnFriendInviteBack")
        {
            mbCompleted = true;
        }
        else if (winName == "btnShareToFB")
        {
            if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
            {
                String strfilename = "zzjh";
                // Day, hour, minute and second are appended with no separators or padding, so day
                // 5 at 14:03:09 gives the prefix followed by "51439", then ".png".
                strfilename = strfilename + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute + DateTime.Now.Second.ToString();
                strfilename += ".png";
                Application.CaptureScreenshot(strfilename);
                //路径需要自己加一下
                strfilename = Application.persistentDataPath + @"/" + strfilename;
                mQihooGameSDK.StartScreenShot(strfilename);
                // The wait is released in Update once CheckScreenShot returns true.
                mMigrator.SystemWait();
            }
        }
        return true;
    }

	void Awake () 
    {
        mMigrator = gameObject.GetComponent<SceneMigrator>();
        mBaseInfoMgr = gameObject.GetComponent<BaseInfoMgr>();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
        // The SDK component is added if missing, so OnClicked and Update can call it without a
        // null check on this platform.
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
        {
            mQihooGameSDK = gameObject.GetComponent<QihooGameSDK>();
            if (mQihooGameSDK == null)
            {
                mQihooGameSDK = gameObject.AddComponent<QihooGameSDK>();
            }
        }
	}

    void OnDestroy()
    {
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
        {
            // Hides the float button that Start shows.
            UCGameSdk.showFloatButton(0f, 30.0f, false);
        }
	}
	 
	void Start () 
    {
        mUISocialFriendInvite = new DlgSocialFriendInvite(mVerticalMargin);
        // The counts are read only once, here; changing the public fields after Start does not
        // update the dialog.
        mUISocialFriendInvite.SetContent(mnInviteeCnt, mnLv10InviteeCnt);
        mUISocialFriendInvite.SetCallback(this);
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
        {
            UCGameSdk.showFloatButton(0f, 30.0f, true);
        }
	}
	 
	void Update () 
    {
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
        {
            // Polled every frame while on the 360 platform, so SystemDone is called on any frame
            // where the check returns true.
            if (mQihooGameSDK.CheckScreenShot())
            {
                mMigrator.SystemDone();
            }
        }
        if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }
	}

    void OnGUI()
    {
        GUI.depth = (8);

        if (mUISocialFriendInvite != null)
        {
            mUISocialFriendInvite.OnDraw();
        }

        // The dialog is drawn on every frame, but it only takes input when no migration, modal
        // message or item popup is active.
        if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }

        if (mUISocialFriendInvite != null)
        {
            mUISocialFriendInvite.OnInput();
        }
    }
}
