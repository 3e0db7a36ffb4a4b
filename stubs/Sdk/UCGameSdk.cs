// Stand-in for the UC (9game) game SDK's Unity plug-in (UCGameSdk, UCConfig): the members the game calls.
// Sign-in answers at once with a session id made from the device id; logging out (the game's call, or the user's in
// the SDK's own float-button menu, which is not drawn here) answers at once; the exit answers as the SDK does once its
// own exit question is confirmed; pay always answers unpaid; the rest does nothing.
using UnityEngine;

public static class UCConfig
{
	public static int serverid = 1;
	public static string servername = "S1";
}

public static class UCGameSdk
{
	public static void login(bool enableGameAccount, string gameAccountTitle)
	{
		UnitySendMessage.Send("UCCallbackMessage", "onLoginSucc", "uc-" + SystemInfo.deviceUniqueIdentifier);
	}

	public static void logout()
	{
		UnitySendMessage.Send("UCCallbackMessage", "onLogout", string.Empty);
	}

	public static void exitSDK()
	{
		UnitySendMessage.Send("UCCallbackMessage", "onExit", string.Empty);
	}

	public static void pay(bool allowContinuousPay, uint amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
		UnitySendMessage.Send("UCCallbackMessage", "onPayResult", "unpaid");
	}

	public static void notifyZone(string zoneName, string roleId, string roleName)
	{
	}

	public static void showFloatButton(float x, float y, bool visible)
	{
	}

	public static void destroyFloatButton()
	{
	}

	public static void gotoWeb(string url)
	{
	}
}
