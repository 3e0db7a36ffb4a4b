/*
 * Loads the main background layout and stretches the window over the whole screen from the
 * top-left origin.
 */
using System.Xml.Serialization;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class DlgMainBackground : MWindowGame
	{
		public DlgMainBackground()
		{
			Load( "WindowLayouts/MainBackground" );
						
			mRect.width = Screen.width;
			mRect.height = Screen.height;
			Vector3 pos = Vector3.zero;
			SetScreenPos( pos );
		}
	}
}
