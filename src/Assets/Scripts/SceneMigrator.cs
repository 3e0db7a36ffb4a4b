/*
 * Drives scene changes and the shared on-screen notices for the current scene. MigrateTo records a
 * target scene in MSceneData, pauses the main track, shows the wait icon and starts unloading
 * unused assets; Update starts the async scene load once that unload finishes. The class also owns
 * the single modal box and its pending confirm action, a queue of fading messages drawn one at a
 * time in OnGUI, and the wait icon, which times out into a reconnect prompt. As the network
 * callback it turns socket closes and connect failures into modal boxes, and on Escape it quits,
 * hands off to a platform SDK or toggles a yes/no quit box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MGUIElements;
using MGUIWindows;
using CSNetMsg;
using System.Net.Sockets;
using CSNetBase;

public class SceneMigrator : MonoBehaviour, IGUICallback, IClientSocketCallback
{
	/// <summary>
	/// Target scene waiting to be started; MSceneIDs_MAX means none is pending.
	/// </summary>
	private MGameDefines.MSceneIDs mMigrateToID = MGameDefines.MSceneIDs.MSceneIDs_MAX;
	private SoundMgr mSoundMgr;
	private MWindow mModalMsgBox = null;
	private SystemWaitIcon mSystemWaitIcon = null;
	private VersionNotification mVersionNotification = null;
	private NoNetworkNotification mNoNetworkNotification = null;
	private List<MWinFadablePanel> mListMsgDisplays = new List<MWinFadablePanel>();
	/// <summary>
	/// Action that a Yes click on the current modal box performs; cleared whenever the box is
	/// dismissed.
	/// </summary>
	private EModalConfirmType mModalConfirmType = EModalConfirmType.EModalConfirm_None;
    /// <summary>
    /// Set once in OnApplicationQuit so that network callbacks during shutdown show no dialogs.
    /// </summary>
    private bool mbQuit = false;

	/// <summary>
	/// Left non-null after a load starts, which keeps Update from starting a second load.
	/// </summary>
	private AsyncOperation mAsyncLoadScene = null;
	private AsyncOperation mAsyncUnloadRes = null;
	private	AsyncOperation mAsyncPurgeRes = null;

    private QihooGameSDK mQihooGameSDK = null;
    private UCCallbackMessage mUCCallbackMessage = null;
    private MYCallbackMsg mMYCallbackMsg = null;

    /// <summary>
    /// True while a valid target ID is stored; StartMigrate resets it to MSceneIDs_MAX once the
    /// unload has begun.
    /// </summary>
    public bool IsMigrating
	{
		get
		{
			return mMigrateToID < MGameDefines.MSceneIDs.MSceneIDs_MAX;
		}
	}
	
	public bool IsModal
	{
		get
		{
			return mModalMsgBox != null;
		}
	}

	/// <summary>
	/// Purging shows the wait icon too, but it is not counted as a system wait while mAsyncPurgeRes
	/// is pending.
	/// </summary>
	public bool IsSystemWait
	{
		get
		{
			return (mAsyncPurgeRes == null) && (mSystemWaitIcon != null);
        }
	}
	
	public bool IsPurging
	{
		get
		{
			return mAsyncPurgeRes != null;
		}
	}

	private IEnumerator UnloadResource()
	{
		mAsyncUnloadRes = Resources.UnloadUnusedAssets();
		yield return mAsyncUnloadRes;
	}

	private IEnumerator loadScene() 
	{     
		mAsyncLoadScene =  Application.LoadLevelAsync((int)MSceneData.Instance.mCurSceneId);    
		yield return mAsyncLoadScene;
	}

	private IEnumerator PurgeResource()
	{
		mAsyncPurgeRes = Resources.UnloadUnusedAssets();
		yield return mAsyncPurgeRes;
	}

	/// <summary>
	/// Runs only for a target below MSceneIDs_MAX. The scene ID goes into MSceneData before the
	/// load, because loadScene reads it from there. The main track is paused so that PauseMainTrack
	/// stores its play position. The scene load itself waits for Update to see mAsyncUnloadRes
	/// finish.
	/// </summary>
	private void StartMigrate()
	{
		if( mMigrateToID < MGameDefines.MSceneIDs.MSceneIDs_MAX)
		{
			MSceneData.Instance.mCurSceneId = (uint)mMigrateToID;
			
			if( mSoundMgr != null )
			{
				mSoundMgr.PauseMainTrack();
			}
			
			SystemWait(false);	// start system waiting icon as indication //
			
			// pre-unload obj //
			MGUIManager.Instance.UnloadRes();
			
			StartCoroutine(UnloadResource());
			mMigrateToID = MGameDefines.MSceneIDs.MSceneIDs_MAX;
		}
	}

	/// <summary>
	/// Gives 0 until Update has started the load.
	/// </summary>
	private float GetMigrateProgress()
	{
		if( mAsyncLoadScene != null)
		{
			return mAsyncLoadScene.progress;
		}
		return 0.0f;
	}

    public void MigrateTo(MGameDefines.MSceneIDs migrateToID)
    {
        mMigrateToID = migrateToID;
        StartMigrate();
    }

    /// <summary>
    /// Engine assets are unloaded only when the GUI manager reports something to purge; Update
    /// clears the wait icon when that unload finishes.
    /// </summary>
    public void PurgeImgRes()
	{
		if( MGUIManager.Instance.PurgeImgRes() )
		{
			StartCoroutine(PurgeResource());
			SystemWait(false);	// start system waiting icon as indication //
		}
	}

	/// <summary>
	/// Replaces any open modal box; callers set mModalConfirmType afterwards when Yes should do
	/// more than close it.
	/// </summary>
	public void ShowMsgBox(string sMsg)
	{
		mModalMsgBox = new MessegeBoxOK(sMsg);
		mModalMsgBox.SetCallback(this);
	}
	
	public void ShowMsgBoxByMsgID(string sId)
	{
        string sMsg = MLDB.Instance.GetString(sId);
		ShowMsgBox(sMsg);
	}

    /// <summary>
    /// A message whose text matches a queued one is dropped. Otherwise every queued message moves
    /// up by the new one's height. For example, with two queued messages at y 300 and 260, a new
    /// one 40 high moves them to 260 and 220. The new message goes to the end of the queue. The pop
    /// sound plays here only when the queue was empty; later messages get their sound in OnGUI when
    /// they come up.
    /// </summary>
    protected void AppendMsg(MWinFadablePanel msgWin, bool bPlaySound)
    {
        foreach (var m in mListMsgDisplays)
        {
            // duplicated msg should be ignore //
            if (m.GetText() == msgWin.GetText())
            {
                return;
            }
        }

		foreach(MWinFadablePanel m in mListMsgDisplays)
		{
			Vector3 pos = m.ScreenPos;
			pos.y -= msgWin.mRect.height;
			m.SetScreenPos(pos);
		}
		
		mListMsgDisplays.Add(msgWin);
		
		if( mSoundMgr != null && mListMsgDisplays.Count == 1 && bPlaySound)
		{	////////// Sound ///////////
			mSoundMgr.PlaySound("warning_msg_pop", false);
		}
    }
	
	public void ShowMsg(string sMsg)
	{
		MessegeDisplay msgWin = new MessegeDisplay(sMsg, 3.0f);
        AppendMsg(msgWin, true);
	}
	
	public void ShowMsg(string sMsg, float countdown)
	{
		MessegeDisplay msgWin = new MessegeDisplay(sMsg, countdown);
        AppendMsg(msgWin, true);
	}
	
	public void ShowMsg(string sMsg, bool bPlaySound)
	{
		MessegeDisplay msgWin = new MessegeDisplay(sMsg, 3f);
		AppendMsg(msgWin, bPlaySound);
	}
	
	public void ShowMsgByMsgID(string sId)
	{
        string sMsg = MLDB.Instance.GetString(sId);
		MessegeDisplay msgWin = new MessegeDisplay(sMsg, 3.0f);
        AppendMsg(msgWin, true);
	}

	public void ShowMsgByMsgID(string sId, bool bPlaySound)
	{
        string sMsg = MLDB.Instance.GetString(sId);
		MessegeDisplay msgWin = new MessegeDisplay(sMsg, 3.0f);
		AppendMsg(msgWin, bPlaySound);
    }

	public void ShowMsgByMsgID(string sId, float count_down)
	{
        string sMsg = MLDB.Instance.GetString(sId);
		MessegeDisplay msgWin = new MessegeDisplay(sMsg, count_down);
        AppendMsg(msgWin, true);
	}

    /// <summary>
    /// Only a duplicated login gets a modal box, and confirming it migrates back to the login
    /// scene; every other result is queued as a fading message.
    /// </summary>
    public void ShowNetErrorMsgBox(ENetAckResult eRet)
    {
        if (eRet == ENetAckResult.ENetAck_DuplicatedLogin)
        {
            string sMsg = MLDB.Instance.GetString(ENetAckResult.ENetAck_DuplicatedLogin.ToString());
            ShowMsgBox(sMsg);
            mModalConfirmType = EModalConfirmType.EModalConfirm_NetReConnect;
        }
        else
        {
            NetErrorMsg msgWin = new NetErrorMsg(eRet);
            AppendMsg(msgWin, true);
        }
    }

    public void ShowCardOpMsgBox(ECardOpResult eRet)
    {
        CardOpErrorMsg msgWin = new CardOpErrorMsg(eRet);
        AppendMsg(msgWin, true);
    }

	#region IGUICallback implementation
	/// <summary>
	/// Any click plays the button sound and returns true. Yes clears the box and runs the pending
	/// action, where NetClose and QuitGame both quit the application. No only dismisses.
	/// </summary>
	public bool OnClicked (string winName, long param)
	{
		if( mSoundMgr != null )
		{
			mSoundMgr.PlaySound("btn_click", false);
		}
		
		if( winName == "BtnYes" || winName == "MsgBtnYes" )
		{
			mModalMsgBox = null;
			
			switch( mModalConfirmType )
			{
			case EModalConfirmType.EModalConfirm_NetClose:
				mModalConfirmType = EModalConfirmType.EModalConfirm_None;
				Application.Quit();
				break;
			case EModalConfirmType.EModalConfirm_NetReConnect:
				mModalConfirmType = EModalConfirmType.EModalConfirm_None;
				MigrateTo(MGameDefines.MSceneIDs.LoginScene);
				break;
			case EModalConfirmType.EModalConfirm_QuitGame:
				mModalConfirmType = EModalConfirmType.EModalConfirm_None;
				Application.Quit();
				break;
			default:
				mModalConfirmType = EModalConfirmType.EModalConfirm_None;
				break;
			}
		}
		else if( winName == "MsgBtnNo" )
		{	// only msg box have NO button //
			mModalMsgBox = null;
			mModalConfirmType = EModalConfirmType.EModalConfirm_None;
		}
		
		return true;
	}

    /// <summary>
    /// Until MLDB is loaded, the standalone notification objects are created instead of a modal
    /// box, and OnGUI draws them even before the GUI manager loads. Afterwards a retry message, or
    /// a version message for VersionNotSupported, is shown, and confirming it migrates to the login
    /// scene.
    /// </summary>
    public void OnClose(SocketError errorCode)
    {
        if (mbQuit)
        {
            return;
        }

        if (!MLDB.Instance.IsLoaded)
        {
            if (errorCode == SocketError.VersionNotSupported)
            {
                mVersionNotification = new VersionNotification();
            }
            else
            {
                mNoNetworkNotification = new NoNetworkNotification();
            }
            return;
        }

        string sMsg = MLDB.Instance.GetString("DisconnectedRetry");
        if (errorCode == SocketError.VersionNotSupported)
        {
            sMsg = MLDB.Instance.GetString("VersionNotSupported");
        }

        ShowMsgBox(sMsg);
        mModalConfirmType = EModalConfirmType.EModalConfirm_NetReConnect;
    }

    /// <summary>
    /// A failed connect offers no retry: confirming the box quits the application.
    /// </summary>
    public void OnConnectError()
    {
        if (mbQuit)
        {
            return;
        }

        ShowMsgBoxByMsgID("ConnectFailed");
        mModalConfirmType = EModalConfirmType.EModalConfirm_NetClose;
    }
	#endregion

	/// <summary>
	/// The public overload always passes true to the wait icon; the protected one lets migration
	/// and purging pick the flag.
	/// </summary>
	public void SystemWait()
	{
		mSystemWaitIcon = new SystemWaitIcon(true);
	}

	protected void SystemWait(bool bSumTime)
	{
		mSystemWaitIcon = new SystemWaitIcon(bSumTime);	
	}
	
	public void SystemDone()
	{
		mSystemWaitIcon = null;
	}
	
	void Awake()
	{
		NetworkManager.Instance.SetCallback(this);

		mSoundMgr = gameObject.GetComponent<SoundMgr>();
	}

	/// <summary>
	/// Resets the network manager's state when this object goes away, for example during a scene
	/// change.
	/// </summary>
	void OnDestroy()
	{
		NetworkManager.Instance.ClearForMigrate();
	}

    /// <summary>
    /// Adds the component for the platform that MLDB reports, reusing one already on the object;
    /// Update relies on the 360SDK component existing when it calls Quit.
    /// </summary>
    void Start()
    {
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
        {
            mQihooGameSDK = gameObject.GetComponent<QihooGameSDK>();

            if (mQihooGameSDK == null)
            {
                mQihooGameSDK = gameObject.AddComponent<QihooGameSDK>();
            }
        }
        else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
        {
            mUCCallbackMessage = gameObject.GetComponent<UCCallbackMessage>();

            if (mUCCallbackMessage == null)
            {
                mUCCallbackMessage = gameObject.AddComponent<UCCallbackMessage>();
            }
        }
        else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
        {
            mMYCallbackMsg = gameObject.GetComponent<MYCallbackMsg>();

            if (mMYCallbackMsg == null)
            {
                mMYCallbackMsg = gameObject.AddComponent<MYCallbackMsg>();
            }
        }
    }

	void Update()
	{
        // When either notification is up, Escape quits at once. Otherwise it goes to the platform
        // SDK's exit, or toggles the quit box: a second Escape while that box is open closes it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (mVersionNotification != null || mNoNetworkNotification != null)
            {
                Application.Quit();
                return;
            }
            else
            {
                if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
                {
                    mQihooGameSDK.Quit();
                }
                else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
                {
                    UCGameSdk.exitSDK();
                }
                else
                {
                    if (mModalMsgBox != null && mModalConfirmType == EModalConfirmType.EModalConfirm_QuitGame)
                    {
                        mModalMsgBox = null;
                        mModalConfirmType = EModalConfirmType.EModalConfirm_None;
                    }
                    else
                    {
                        mModalMsgBox = new MsgboxYesNo("EModalConfirm_QuitGame");
                        mModalMsgBox.SetCallback(this);
                        mModalConfirmType = EModalConfirmType.EModalConfirm_QuitGame;
                    }
                }
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            // A click while the version notification is up opens a web page through the SDK, only
            // on the UCSDK platform.
            if (mVersionNotification != null)
            {
                if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
                {
                    UCGameSdk.gotoWeb("http://a.9game.cn/zzjh/");
                }
            }
        }

        // Network callbacks such as OnClose and OnConnectError can come from this per-frame
        // update.
        NetworkManager.Instance.UpdateNetwork();

		// Second half of a migration: the scene load starts only after the asset unload from
		// StartMigrate has finished.
		if( mAsyncUnloadRes != null && mAsyncUnloadRes.isDone && mAsyncLoadScene == null )
		{
			StartCoroutine(loadScene());
		}
		
		if( mAsyncPurgeRes != null && mAsyncPurgeRes.isDone == true )
		{	// end of purging //
			SystemDone();
			mAsyncPurgeRes = null;
		}

		// A wait icon still shown after its counter passes 15 is treated as a timed-out
		// connection, which opens the reconnect prompt.
		if( mSystemWaitIcon != null && mSystemWaitIcon.mfWaited > 15f )
		{
			SystemDone();
			OnClose(SocketError.TimedOut);
		}
	}
	
	void OnGUI()
	{
		// Before the GUI manager is loaded, only the notifications are drawn, with no input
		// handling.
		if( !MGUIManager.Instance.IsLoaded )
		{
			if (mVersionNotification != null)
			{
				mVersionNotification.OnDraw();
			}

			if (mNoNetworkNotification != null)
			{
				mNoNetworkNotification.OnDraw();
			}
            return;
		}

		GUI.depth = 1;
		
		if( mModalMsgBox != null )
		{	// modal window should draw as the top ui //
			mModalMsgBox.OnDraw();
		}
		
		// Only the head of the queue is drawn. When it has under 1 left and another message is
		// waiting, the next one is drawn too, with its sound on its first frame. The head is
		// removed once it has faded out.
		if( mListMsgDisplays.Count > 0 )
		{	// message window //
			mListMsgDisplays[0].OnDraw();

			if( mListMsgDisplays[0].TimeLeft < 1.0f && mListMsgDisplays.Count > 1)
			{	// pop up next one //
				if( mListMsgDisplays[1].IsActive == false && mSoundMgr != null)
				{	////////// Sound ///////////
					mSoundMgr.PlaySound("warning_msg_pop", false);
				}
				mListMsgDisplays[1].OnDraw();
			}

			if( mListMsgDisplays[0].IsFadeOut() )
			{	// current msg window faded out, remove it //
				mListMsgDisplays.RemoveAt(0);
			}
		}
		
		if( mSystemWaitIcon != null)
		{	// common system waiting icon //
			mSystemWaitIcon.OnDraw();
		}

		if (mVersionNotification != null)
		{
			mVersionNotification.OnDraw();
		}
		
		if (mNoNetworkNotification != null)
		{
			mNoNetworkNotification.OnDraw();
		}

        // No input reaches the modal box while a target scene is pending.
        if (IsMigrating)
		{	// NOT allow any input when migrating. //
			return;
		}

		if( mModalMsgBox != null )
		{	// modal window, no other input allowed //
			mModalMsgBox.OnInput();
			return;
		}
	}
	
	/// <summary>
	/// mbQuit is set before disconnecting, so any close callback that follows returns early.
	/// </summary>
	void OnApplicationQuit()
	{
		if( !mbQuit )
		{
			mbQuit = true;
			NetworkManager.Instance.Disconnect();
            if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
            {
                UCGameSdk.destroyFloatButton();
            }
		}
	}

	/// <summary>
	/// The Yes action for the current modal box; None means Yes only closes it.
	/// </summary>
	private enum EModalConfirmType
	{
		EModalConfirm_None = 0,
		EModalConfirm_NetClose,
        EModalConfirm_NetReConnect,
        EModalConfirm_QuitGame,

	};
}
