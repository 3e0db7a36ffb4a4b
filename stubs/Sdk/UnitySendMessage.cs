// Stand-in for the native side of the phone SDKs' Unity plug-ins: UnitySendMessage, through which an SDK answers
// by calling a method, with one string, on the script that receives its callbacks (here found by its class name).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

internal static class UnitySendMessage
{
	public static void Send(string receiver, string methodName, string message)
	{
		foreach (GameObject go in new List<GameObject>(PlayerLoop.Objects))
		{
			Component c = go.GetComponent(receiver);
			if (c != null)
			{
				MethodInfo m = c.GetType().GetMethod(methodName);
				if (m != null)
				{
					m.Invoke(c, new object[] { message });
				}
				return;
			}
		}
	}
}
