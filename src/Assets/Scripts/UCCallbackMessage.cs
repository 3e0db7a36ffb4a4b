using UnityEngine;

// Receives the UC game SDK's callbacks.
public class UCCallbackMessage : MonoBehaviour
{
    public void onLoginSucc(string sid)
    {
        NetworkManager.Instance.LoginByUCSDKReq(sid);
    }

    public void onPayResult(string result)
    {
        Debug.Log("UC pay result: " + result);
    }
}
