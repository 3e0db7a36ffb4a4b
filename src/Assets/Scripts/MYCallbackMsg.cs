using UnityEngine;

// Receives the MY SDK's callbacks.
public class MYCallbackMsg : MonoBehaviour
{
    public void onLogin(string userid)
    {
        NetworkManager.Instance.LoginByMYSDKReq(userid);
    }

    public void onPayResult(string result)
    {
        Debug.Log("MY pay result: " + result);
    }
}
