// Stand-in for the MY SDK's Unity plug-in (MYSdk): the members the game calls. Sign-in answers at once with a user id
// made from the device id; pay always answers unpaid; the push alias does nothing.
using UnityEngine;

public static class MYSdk
{
	public static void login()
	{
		UnitySendMessage.Send("MYCallbackMsg", "onLogin", "my-" + SystemInfo.deviceUniqueIdentifier);
	}

	public static void pay(string cbInfo, int amount, string notifyUrl)
	{
		UnitySendMessage.Send("MYCallbackMsg", "onPayResult", "unpaid");
	}

	public static void setalias(string alias)
	{
	}
}
