// Stand-in for the MY SDK's Unity plug-in (MYSdk): the members the game calls. Pay always answers unpaid;
// the push alias does nothing.
public static class MYSdk
{
	public static void pay(string cbInfo, int amount, string notifyUrl)
	{
		UnitySendMessage.Send("MYCallbackMsg", "onPayResult", "unpaid");
	}

	public static void setalias(string alias)
	{
	}
}
