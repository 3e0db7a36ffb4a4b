/*
 * Serializable settings for one text item: horizontal and vertical alignment, both centered by
 * default, plus color and string.
 */
using System;
using UnityEngine;
using MGUIManagement;

namespace MGUIElements
{
	[Serializable]
	public class MGUIStaticText
	{
		public MGUIAlignment AlignHorizontal = MGUIAlignment.Align_Center;
		public MGUIAlignment AlignVertical = MGUIAlignment.Align_Center;
		public Color TextColor = Color.white;
		public string Value = string.Empty;
	}
}
