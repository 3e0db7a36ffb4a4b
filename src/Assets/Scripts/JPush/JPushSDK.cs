/*
 * Bridges Unity to Android by calling methods by name on the current player activity; SetAlias
 * passes its string to the activity's unityCallJPushSetAlias method.
 */
using UnityEngine;

public class JPushSDK : MonoBehaviour
{

    void callAndroidJava(string methodName, params object[] args)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(methodName, args);
        Debug.Log(methodName + " Called");
    }

    public void SetAlias( string sAlias)
    {
        callAndroidJava("unityCallJPushSetAlias", sAlias);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
