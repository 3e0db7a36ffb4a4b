/*
 * A single click hook that takes a window name and a long parameter and returns bool.
 */
using UnityEngine;

namespace MGUIElements
{
	public interface IGUICallback
	{
		bool OnClicked(string winName, long param);
	}
}
