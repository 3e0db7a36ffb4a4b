/*
 * A map background image that scales design sizes by Screen.height / 512, the same rule
 * DlgCardQuestMap uses.
 */
using System.Xml.Serialization;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class CtrlQuestMapPiece : MWinImage
	{
		public CtrlQuestMapPiece()
		{
		}
		
		protected override float GetScreenScale( float designSize )
		{
			float fScale = Screen.height / 512.0f;
			return designSize * fScale;
		}
	}
}
