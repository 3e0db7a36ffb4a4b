/*
 * Runs the login scene as a stage machine held in mStage and advanced once per frame by Update,
 * while button clicks (OnClicked) and server replies (LoginAck, GameInitAck, UsermapDataAck)
 * change the stage between frames. Awake sets the platform-specific helpers and starts at
 * InitStart. Update then connects to the login server and, if no login way is chosen yet, loads
 * resources and shows the login popup. A login request follows, and LoginAck stores the game
 * server address. Update then connects to that server, sends GameInitReq with the stored AuthInfo
 * and waits for GameInitAck to fill MSceneData before migrating to the next scene.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using CSNetBase;
using MGUIWindows;
using MGUIElements;

public class LoginController : MonoBehaviour, IGUICallback, IAuthStub, IMigrationStub
{
	/// <summary>
	/// Declaration order matters: OnClicked and InitUI compare with "&lt; InitResLoaded", so only
	/// InitNone and InitResLoading count as unloaded, and every later stage, including InitStart
	/// set in Awake, passes those guards.
	/// </summary>
	public enum InitStage
	{
		InitNone = 0,
		InitResLoading = 1,
		InitResLoaded = 2,
		InitStart = 3,
		InitConnecting = 4,
		InitConnected = 5,
		InitLoginStart = 6,
		InitLoginProcess = 7,
		InitLoginDone = 8,
		InitLoginFailed = 9,
		InitConnectGame = 10,
		InitGame = 11,
		InitGameWait = 12,
		InitDone = 13,
		InitError = 14,
	}

	public enum ELoginWay
	{
		LoginNone = 0,
		LoginAuto = 1,
		LoginByAccountId = 2,
	}

	/// <summary>
	/// Only Update acts on this value, one branch per frame; InitLoginFailed and InitDone have no
	/// branch, so the machine idles there until a click or an ack changes it.
	/// </summary>
	private InitStage mStage;
	private ELoginWay mLoginWay;
	public Camera	  mCamera;
	private SceneMigrator	mMigrator;

	// Net
	private GameAuthStub			mNetStubAuth;
	private GameMigrationStub		mNetStubMigrate;

	// UI window
	private DlgLoginPopup			mUILoginPopup;
	private DlgLoginByAccount		mUILoginByAccount;
	
	// Background GameObject
	private GameObject				mBackgroundObj;
	private BackgroundSprite		mBackground;
	
	// Login Data (Game server info)
	private long					mnGameIP;
	/// <summary>
	/// Filled by LoginAck; mnGameIP keeps the uint address in a long, and both are passed to
	/// NetworkManager.Connect in the InitConnectGame stage.
	/// </summary>
	private int						mnGamePort;
	private AuthInfo				mAuthinfo;
	/// <summary>
	/// Set only at the end of a successful GameInitAck and polled by the InitGameWait stage.
	/// </summary>
	private bool					mbGameDataInited;
	
	//JPush
	private JPushSDK mJPushSDK;
	
	//360 sdk
	private QihooGameSDK mQihooGameSDK;
	
	//UC 
	private UCCallbackMessage mUCCallbackMessage;
	
	//MY
	private MYCallbackMsg mMYCallbackMsg;

	/// <summary>
	/// Also resets mLoginWay to LoginNone, which makes a later InitConnected frame send the machine
	/// back through resource loading and InitUI.
	/// </summary>
	private void InitLoginPopup()
	{
		mUILoginPopup = new DlgLoginPopup();
		mUILoginPopup.SetCallback(this);
		
		if (MSceneData.Instance.msAccountId != string.Empty && MSceneData.Instance.msAccountPw != string.Empty)
		{
			string sLoginText = MLDB.Instance.GetString("LoginPopup_AccountId");
			sLoginText = string.Format(sLoginText, MSceneData.Instance.msAccountId);
		}
		
		mLoginWay = ELoginWay.LoginNone;
	}
		
	/// <summary>
	/// Clicks are ignored (returning true) while the stage is InitNone or InitResLoading, and also
	/// when account or password validation fails; other handled names return false.
	/// </summary>
	public bool OnClicked(string winName, long param)
	{
		if (mStage < InitStage.InitResLoaded)
			return true;
			
		if (winName == "EnterGame")
		{
			mLoginWay = ELoginWay.LoginAuto;
			// The popup is dropped here, while EnterByAccount keeps it until Update opens the
			// account dialog and clears it.
			mUILoginPopup = null;
			mStage = InitStage.InitConnected;
		}
		else if (winName == "EnterByAccount")
		{
			mLoginWay = ELoginWay.LoginByAccountId;
			mStage = InitStage.InitConnected;
		}
		else if (winName == "LoginAccountConfirm")
		{
			string sAccountId = mUILoginByAccount.mAccountEdit.GetText();
			string sInputPw = mUILoginByAccount.mPWEdit.GetText();
			string sMsg = string.Empty;
			
			// Validation stops at the first failure and shows that check's message, leaving the
			// dialog open and the stage unchanged.
			if (!MSceneData.Instance.IsValidAccountId(sAccountId, ref sMsg))
			{
				mMigrator.ShowMsg(sMsg);
				return true;
			}
			
			if (!MSceneData.Instance.IsValidPassword(sInputPw, ref sMsg))
			{
				mMigrator.ShowMsg(sMsg);
				return true;
			}
			
			MSceneData.Instance.msAccountId = sAccountId;
			// The stored password is whatever MD5Pw returns, not the raw input; InitLoginStart
			// sends it as is.
			MSceneData.Instance.msAccountPw = MSceneData.Instance.MD5Pw(sInputPw);

			mUILoginByAccount = null;
			mStage = InitStage.InitLoginStart;
		}
		else if (winName == "LoginAccountCancel")
		{
			mUILoginByAccount = null;
			// mLoginWay becomes LoginNone, so with the stage still InitConnected the next Update
			// frame returns to InitResLoading.
			InitLoginPopup();
		}

		return false;
	}

	/// <summary>
	/// Result 0 means success; any other value is cast to ENetAckResult for the error box.
	/// </summary>
	public void LoginAck(int nResult, uint nGameIP, uint nPort, AuthInfo authInfo)
	{
		if (nResult == 0)
		{
			mnGameIP = nGameIP;
			mnGamePort = (int)nPort;
			mAuthinfo = authInfo;

			mStage = InitStage.InitLoginDone;
			
			// Accounts are saved for account logins on the EPlatformAPI_None platform and for
			// every EPlatformAPI_MYSDK login; the alias is then set from authInfo.sAccount.
			if (mLoginWay == ELoginWay.LoginByAccountId && MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_None)
			{
				MSceneData.Instance.SaveAccount();
			}
			else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
			{
				MSceneData.Instance.SaveAccount();
				MYSdk.setalias(authInfo.sAccount);
			}

			if (mJPushSDK != null)
			{
				mJPushSDK.SetAlias(authInfo.sAccount);
			}
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			InitLoginPopup();

			// No Update branch handles InitLoginFailed, so the new popup's click must move the
			// stage on.
			mStage = InitStage.InitLoginFailed;
		}
	}

	/// <summary>
	/// InitConnectGame waits on EPlatformAPI_360SDK until this value is non-null.
	/// </summary>
	public void LoginBy360sdkAck(UserInfo360 userInfo)
	{
		MSceneData.Instance.mUserInfo360 = userInfo;
	}
	
	public void LoginByUCSDKAck(UserInfoUC userInfoUc)
	{
		MSceneData.Instance.mUserInfoUC = userInfoUc;
	}

	/// <summary>
	/// On success this replaces the account and inventory state in MSceneData, then sets
	/// mbGameDataInited so InitGameWait can finish.
	/// </summary>
	public void GameInitAck(int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief, AccountRecords myRecords, GameStartNoti notis)
	{
		if (nResult == 0)
		{
            MSceneData.Instance.mGameStartNoti = notis;

			MSceneData.Instance.mAccountData = accountInfo;
			MSceneData.Instance.mAccountBrief = accountBrief;
			MSceneData.Instance.mHealthUpdateTime = DateTime.Now;
			MSceneData.Instance.mDaliyRewardList = daliyReward;

			MSceneData.Instance.mMyRecords = myRecords;

			// Card serials must be unique in one reply, because Dictionary.Add throws on a
			// repeated key and no remove precedes it.
			MSceneData.Instance.mDictCardInventory.Clear();
			foreach (CardInfo cardInfo in cardInven.CardList)
			{
				MSceneData.Instance.mDictCardInventory.Add(cardInfo.nCardSrl, cardInfo);
			}

			MSceneData.Instance.mDictItemInventory.Clear();
			foreach (ItemInfo itemInfo in itemInven.ItemList)
			{
				// If an item ID repeats, the later entry replaces the earlier one instead of
				// throwing.
				if (MSceneData.Instance.mDictItemInventory.ContainsKey(itemInfo.nItemID))
				{
					MSceneData.Instance.mDictItemInventory.Remove(itemInfo.nItemID);
				}

				MSceneData.Instance.mDictItemInventory.Add(itemInfo.nItemID, itemInfo);
			}

			MSceneData.Instance.mDictTimeBaseItemInventory.Clear();
			foreach (TimeBaseItemInfo itemInfo in timeBaseItemInven.ItemList)
			{
				if (MSceneData.Instance.mDictTimeBaseItemInventory.ContainsKey(itemInfo.nItemSrl))
				{
					MSceneData.Instance.mDictTimeBaseItemInventory.Remove(itemInfo.nItemSrl);
				}

				MSceneData.Instance.mDictTimeBaseItemInventory.Add(itemInfo.nItemSrl, itemInfo);
			}
			
			// Done
			mbGameDataInited = true;

			if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
			{
				UCGameSdk.notifyZone(UCConfig.servername, accountInfo.nASN + "", accountInfo.sCharName);
			}
		}
		else
		{
			// Result 1004 migrates to the StoryOn scene instead of showing an error.
			if (nResult == 1004)
			{
				mMigrator.MigrateTo(MGameDefines.MSceneIDs.StoryOn);
			}
			else
			{
				mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			}
		}

	}

	/// <summary>
	/// Requested from InitGameWait when the FirstFormation tutorial step is not done; success
	/// migrates to CardQuestMap.
	/// </summary>
	public void UsermapDataAck(int nResult, UserMapInfo mapData)
	{
		if (nResult == 0)
		{
			MSceneData.Instance.mUserMapInfo = mapData;

			mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardQuestMap);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	
	/// <summary>
	/// This and the following acks take no action in the login scene.
	/// </summary>
	public void ActionmapDataAck(int nResult, ActionMapList mapInfo)
	{
	}

	public void SocialRankAck(int nResult, AccountRecords myRecords, AccountRecordAckData rankPage)
	{
	}

	public void SocialFriendAck(int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList)
	{
	}

	public void SocialMailAck(int nResult, MailPack mailPack)
	{
	}

	public void BackMainAck(int nResult, AccountBrief accountBrief)
	{
	}

    public void FriendShopAck(int nResult, FriendPtItemList friendShop)
    {

    }

    public void DailyEventAck(int nResult, DaliyEventInfo eventInfo)
    { 
        
    }

    public void AccomplishmentAck(int nResult, AccomplishmentPack dataPack)
    {

    }

    public void TakeRandomBossNodeAck(int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo)
    { 
        
    }

    public void TakeRandomBossBattleAck(int nResult, GameNodeDetail curNodeDetail)
    { 
    }

    /// <summary>
    /// Builds the background only when the resource exists and the prefab and its BackgroundSprite
    /// load, then always opens the login popup once past the stage guard.
    /// </summary>
    protected void InitUI()
	{
		if (mStage < InitStage.InitResLoaded)
			return;

		// Background
		MGUIElements.MImageDisplay res = MGUIManager.Instance.GetWindowRes("Card_Background", "main_bg1");
		if (res != null)
		{
			// Places the sprite at the screen centre in pixels, matching the camera set in Start;
			// for 1280x720 that is (640, 360, 1).
			Vector3 vPos = new Vector3(Screen.width / 2, Screen.height / 2, 1.0f);

			mBackgroundObj = Instantiate(Resources.Load("Cards/CardBattleBackground"), vPos, Quaternion.identity) as GameObject;
			if (mBackgroundObj != null)
			{
				mBackground = mBackgroundObj.GetComponent<BackgroundSprite>();
				if (mBackground != null)
				{
					mBackground.InitSprite(res.pixelSize.x, res.pixelSize.y);
					mBackground.SetSpriteTexture(res);
				}
			}
		}

		// Login popup
		InitLoginPopup();
	}

	/// <summary>
	/// Every branch creates mMigrator, which Update and OnGUI use without a null check. Resources
	/// are only registered here and are loaded later by Update.
	/// </summary>
	void Awake()
	{
		NetworkManager.Instance.Init();

		// Init Resource...
		MGUIManager.Instance.RegisterRes();
		MLDB.Instance.RegisterRes();

		// The UC path skips InitData here and calls it after login, in the InitLoginDone stage.
		if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
		{
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

			mMigrator = this.gameObject.AddComponent("SceneMigrator") as SceneMigrator;
			
			this.mUCCallbackMessage = this.gameObject.AddComponent("UCCallbackMessage") as UCCallbackMessage;
			
			this.mJPushSDK = this.gameObject.AddComponent("JPushSDK") as JPushSDK;
			
			mStage = InitStage.InitStart;
		}
		else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
		{
			// After an account switch the flag is cleared and InitData and the sleep-timeout
			// setting are skipped.
			if (MSceneData.Instance.mSceneInitParam == MESceneInitFlag.MESceneSubInitFlag_LoginSwitchAccount)
			{
				MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
				
				mStage = InitStage.InitStart;
				
				mMigrator = this.gameObject.AddComponent("SceneMigrator") as SceneMigrator;
				
				this.mMYCallbackMsg = this.gameObject.AddComponent("MYCallbackMsg") as MYCallbackMsg;
			}
			else
			{
				MSceneData.Instance.InitData();

				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				mMigrator = this.gameObject.AddComponent("SceneMigrator") as SceneMigrator;
				
				this.mMYCallbackMsg = this.gameObject.AddComponent("MYCallbackMsg") as MYCallbackMsg;
				
				mStage = InitStage.InitStart;
			}
		}
		else
		{
            // Platforms other than UC and MY get a push helper, and EPlatformAPI_360SDK also gets
            // mQihooGameSDK, which InitGameWait checks.
            MSceneData.Instance.InitData();
			mStage = InitStage.InitStart;

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			mMigrator = this.gameObject.AddComponent("SceneMigrator") as SceneMigrator;
			
			this.mJPushSDK = this.gameObject.AddComponent("JPushSDK") as JPushSDK;
			
			if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
			{
				this.mQihooGameSDK = this.gameObject.AddComponent("QihooGameSDK") as QihooGameSDK;
			}
		}

	}

	void Start()
	{
		if (mCamera == null)
		{
			mCamera = Camera.main;
		}

		// Make the top left corner to be (0,0)
		mCamera.orthographicSize = Screen.height / 2;
		// With orthographicSize at half the screen height and the camera at the screen centre, one
		// world unit equals one pixel: at 1280x720, size 360 and camera (640, 360) show x 0..1280
		// and y 0..720.
		mCamera.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, -10.0f);
	}

	/// <summary>
	/// Removes the stubs from the shared NetworkManager so it no longer holds objects that point at
	/// this destroyed controller.
	/// </summary>
	void OnDestroy()
	{
		if (mNetStubAuth != null)
		{
			NetworkManager.Instance.RemoveStub(mNetStubAuth);
			mNetStubAuth = null;
		}

		if (mNetStubMigrate != null)
		{
			NetworkManager.Instance.RemoveStub(mNetStubMigrate);
			mNetStubMigrate = null;
		}

		if (mBackgroundObj != null)
			Destroy(mBackgroundObj);
	}

	void Update()
	{
		// The stage machine and the Escape key both pause while a scene migration or a modal
		// message is active.
		if (mMigrator.IsMigrating || mMigrator.IsModal)
			return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
			return;
		}

		if (mStage == InitStage.InitResLoading)
		{
			// Loads one manager per frame, retrying LoadOnce until IsLoaded is set, and only then
			// leaves InitResLoading.
			if (!MGUIManager.Instance.IsLoaded)
			{
				MGUIManager.Instance.LoadOnce();
			}
			else if (!MLDB.Instance.IsLoaded)
			{
				MLDB.Instance.LoadOnce();
			}
			else
			{
				mStage = InitStage.InitResLoaded;
				
				// On UC this pass follows a completed login, so it skips the UI and goes straight
				// to connecting to the game server.
				if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
				{
					mStage = InitStage.InitConnectGame;
				}
				else
				{
					InitUI();
				}
			}
		}
		else
		{
			// Connect's result is not checked here; InitConnecting waits for
			// NetworkManager.IsValid to be set.
			if (mStage == InitStage.InitStart)
			{
				NetworkManager.Instance.Connect(MSceneData.Instance.mIP, MSceneData.Instance.mPort);
				mNetStubAuth = new GameAuthStub(this);
				NetworkManager.Instance.AddStub(mNetStubAuth);
				mStage = InitStage.InitConnecting;
			}
			else if (mStage == InitStage.InitConnecting)
			{
				// Check connection state
				if (NetworkManager.Instance.IsValid)
				{
					// UC logs in automatically with no popup, so the login way is set here.
					mStage = InitStage.InitConnected;
					
					if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
					{
						mLoginWay = ELoginWay.LoginAuto;
					}
				}
			}
			else if (mStage == InitStage.InitConnected)
			{
				// The account dialog is created only while mUILoginByAccount is null, so it is
				// built once, and the stage stays InitConnected until Confirm or Cancel.
				if (mLoginWay == ELoginWay.LoginAuto)
				{
					if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
					{
						mQihooGameSDK.Login();
					}
					else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
					{
						UCGameSdk.login(false, string.Empty);
					}
					
					mStage = InitStage.InitLoginStart;
				}
				else if (mLoginWay == ELoginWay.LoginByAccountId && mUILoginByAccount == null)
				{
					if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
					{
						mQihooGameSDK.SwitchAccount();
						mStage = InitStage.InitLoginStart;
					}
					else
					{
						mUILoginByAccount = new DlgLoginByAccount();
						mUILoginByAccount.SetCallback(this);

						mUILoginPopup = null;
					}
				}
				else if (mLoginWay == ELoginWay.LoginNone)
				{
					// Reached at first connection and after Cancel or failure; on later passes
					// both managers are already loaded, so the popup reappears almost at once.
					mStage = InitStage.InitResLoading;
				}
			}
			else if (mStage == InitStage.InitLoginStart)
			{
				// These platforms send no request here; the stage stays InitLoginStart until
				// LoginAck changes it.
				if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK ||
					MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
				{
					return;
				}
				
				// Send Login request to server
				if (MSceneData.Instance.msAccountId != string.Empty && MSceneData.Instance.msAccountPw != string.Empty)
				{
					// Login by accountId & password
					NetworkManager.Instance.LoginByAccountReq(MSceneData.Instance.msDeviceId, MSceneData.Instance.msAccountId, MSceneData.Instance.msAccountPw);
					
					mStage = InitStage.InitLoginProcess;
				}
				else if (MSceneData.Instance.msDeviceId.Length > 0)
				{
					// Account and password take priority; device-ID login is used only when either
					// is empty.
					NetworkManager.Instance.LoginByDeviceIdReq(MSceneData.Instance.msDeviceId);
					
					mStage = InitStage.InitLoginProcess;
				}
				else
				{
					// The stage is not advanced, so the check repeats on the next unblocked frame.
					mMigrator.ShowMsgByMsgID("Invalid_device_id");
				}
			}
			else if (mStage == InitStage.InitLoginDone)
			{
				if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
				{
					MSceneData.Instance.InitData();
					
					mStage = InitStage.InitResLoading;
				}
				else
				{
					mStage = InitStage.InitConnectGame;
				}
			}
			else if (mStage == InitStage.InitConnectGame)
			{
				// On 360 this stage waits for LoginBy360sdkAck to supply user info before
				// connecting.
				if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK && MSceneData.Instance.mUserInfo360 == null)
				{
					return;
				}

				// On connect failure OnConnectError is called but the stage still advances;
				// InitGame sends nothing until the connection is valid.
				if (!NetworkManager.Instance.Connect(mnGameIP, mnGamePort))
				{
					mMigrator.OnConnectError();
				}
				mNetStubMigrate = new GameMigrationStub(this);
				NetworkManager.Instance.AddStub(mNetStubMigrate);
				
				if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
				{
					mQihooGameSDK.SetUserInfo(MSceneData.Instance.mUserInfo360.id, MSceneData.Instance.mUserInfo360.access_taken);
					mQihooGameSDK.AntiAddictionQuery();
				}
				
				mStage = InitStage.InitGame;
			}
			else if (mStage == InitStage.InitGame)
			{
				if (NetworkManager.Instance.IsValid)
				{
					// The stage changes before the request is sent, so GameInitReq goes out only
					// once.
					mStage = InitStage.InitGameWait;

					NetworkManager.Instance.GameInitReq(mAuthinfo);
				}
			}
			else if (mStage == InitStage.InitGameWait)
			{
				// mQihooGameSDK is null except on EPlatformAPI_360SDK, so only that platform also
				// waits for IsInited.
				if (mQihooGameSDK == null || 
					(mQihooGameSDK != null && mQihooGameSDK.IsInited))
				{
					// Check Game data loaded..
					if (mbGameDataInited)
					{
						mStage = InitStage.InitDone;
						
						// If the FirstFormation step is not done, the map data is requested and
						// UsermapDataAck performs the migration.
						if( !MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstFormation))
						{
							NetworkManager.Instance.UsermapDataReq();
						}
						else
						{
							mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardMainScene);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Dialogs are drawn every frame, even during migration or a modal message, but take input only
	/// when neither is active.
	/// </summary>
	void OnGUI()
	{
		GUI.depth = 8;
		if (mUILoginPopup != null)
		{
			mUILoginPopup.OnDraw();
		}
		
		if (mUILoginByAccount != null)
		{
			mUILoginByAccount.OnDraw();
		}
		
		if (mMigrator.IsMigrating || mMigrator.IsModal)
			return;
			
		if (mUILoginPopup != null)
		{
			mUILoginPopup.OnInput();
		}
		
		if (mUILoginByAccount != null)
		{
			mUILoginByAccount.OnInput();
		}
	}

}

/// <summary>
/// Groups an image key, a reference count and its loaded texture.
/// </summary>
public class ImageResUnit
{
	public string			msKey;
	public uint				mRefCount;
	public Texture2D		mTexRes;
}

/// <summary>
/// Holds a resource path and group; both default to empty and are overwritten by the constructor.
/// </summary>
public class ImageResParam
{
	public string resPath = string.Empty;
	public string resGroup = string.Empty;

	public ImageResParam(string sPath, string sGroup)
	{
		resPath = sPath;
		resGroup = sGroup;
	}
}
