/*
 * Unity component that forwards SDK actions to named methods on the current Android activity and
 * receives results through public string-argument callbacks, some of which send NetworkManager
 * requests. It also tracks one pending order id and one screenshot path waiting to be posted.
 */
using UnityEngine;
using System.IO;

public class QihooGameSDK : MonoBehaviour {
    private string msScreenshotPath;
    private bool mbDataInited = false;
    public bool IsInited { get { return mbDataInited; } }

    private string msPendingOrderId = string.Empty;
    public string PendingOrderId { get { return msPendingOrderId; } }

    /// <summary>
    /// Looks up UnityPlayer.currentActivity on every call and invokes methodName with args; no
    /// result is read, only a log line written.
    /// </summary>
    private void callAndroidJava(string methodName, params object [] args){
		AndroidJavaClass cls=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject cur=cls.GetStatic<AndroidJavaObject>("currentActivity");
		cur.Call(methodName,args);
		Debug.Log(methodName+" Called");
	}
	//try to do a login
	public void Login(){
		callAndroidJava("unityCallSdkLogin");
	}
	//switch the user account
	public void SwitchAccount(){
		callAndroidJava("unityCallSdkSwitchAccount");
	}
	//set user info 
	public void SetUserInfo(string userid,string accessToken){
		callAndroidJava("unityCallSetUserInfo",userid,accessToken);
	}
	//antiaddiction query
	public void AntiAddictionQuery(){
		callAndroidJava("unityCallSdkAntiAddictionQuery");
	}
	//do non-fixed pay
	public void NotFixedPay(string sOrderId, string sQihooUserId, string sAccessToken, string sNotiUri, string sCharName){
        // Stored before the Java call, so PendingOrderId holds the latest order; nothing in this
        // class clears it.
        msPendingOrderId = sOrderId;
		callAndroidJava("unityCallSdkNotFixedPay", sOrderId, sQihooUserId, sAccessToken, sNotiUri, sCharName);
	}
	//do bind phone number
	public void BindPhoneNum(){
		callAndroidJava("unityCallSdkBindPhoneNum");
	}

	public void RealNameRegister(){
		callAndroidJava("unityCallSdkRealNameRegister");
	}

    public void StartScreenShot(string path){
        msScreenshotPath = path;
    }

    /// <summary>
    /// Polling check: returns true once the stored file exists, clearing the path first so later
    /// polls return false until StartScreenShot sets another.
    /// </summary>
    public bool CheckScreenShot(){
        if (msScreenshotPath != null && File.Exists(msScreenshotPath))
        {
            string path = msScreenshotPath;
            msScreenshotPath = null;
            callAndroidJava("unityCallSdkdoSdkBBSPost", path);
            return true;
        }
        else
            return false;
    }

	public void Quit(){
		callAndroidJava("unityCallSdkQuit");
	}
	
	public void onGotAuthorizationCode(string code){
        NetworkManager.Instance.LoginBy360sdkReq(code);
	}
	
	public void onGotAntiAddictionStatus(string status){
		int iStatus = int.Parse(status);
		// "2" maps to 1 and any other integer to 0, so "1" gives 0. A non-numeric status makes
		// int.Parse throw before any request or state change.
		byte bIsAdult = (iStatus == 2) ? (byte)1 : (byte)0;
		NetworkManager.Instance.CheckAntiAddictReq(bIsAdult);
		MSceneData.Instance.mbIsAdult = bIsAdult;
        // Set even when CheckAntiAddictReq returned false.
        mbDataInited = true;
	}
	
	public void onGotExitCode(string code){
		// Only the exact string "2" quits.
		if(code == "2"){
			Application.Quit();
		}
	}

	public void onRealNameRegisterDone(string param){
		callAndroidJava("unityCallSdkAntiAddictionQuery");
	}

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
	
}
