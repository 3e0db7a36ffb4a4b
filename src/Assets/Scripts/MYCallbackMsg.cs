using UnityEngine;

// Receives the MY SDK's callbacks. On the login screen it has the SDK sign in once the login server is connected and
// the game data loaded; the MY user is the account the settings can log out of.
public class MYCallbackMsg : MonoBehaviour
{
    private bool mbLoginStarted = false;

    void Update()
    {
        if (!mbLoginStarted && GetComponent<LoginController>() != null && NetworkManager.Instance.IsValid && MLDB.Instance.IsLoaded)
        {
            mbLoginStarted = true;
            MYSdk.login();
        }
    }

    public void onLogin(string userid)
    {
        MSceneData.Instance.msAccountId = userid;
        NetworkManager.Instance.LoginByMYSDKReq(userid);
    }

    public void onPayResult(string result)
    {
        Debug.Log("MY pay result: " + result);
    }
}
