using UnityEngine;

// Receives the UC game SDK's callbacks.
public class UCCallbackMessage : MonoBehaviour
{
    public void onLoginSucc(string sid)
    {
        NetworkManager.Instance.LoginByUCSDKReq(sid);
    }

    // The UC user logged out (the game's call or the SDK's own menu): back to the login, where the SDK signs in anew.
    public void onLogout(string msg)
    {
        MSceneData.Instance.LogoutAccount();
        GetComponent<SceneMigrator>().MigrateTo(MGameDefines.MSceneIDs.LoginScene);
    }

    // The user confirmed the SDK's exit question: the game ends.
    public void onExit(string msg)
    {
        Application.Quit();
    }

    public void onPayResult(string result)
    {
        Debug.Log("UC pay result: " + result);
    }
}
