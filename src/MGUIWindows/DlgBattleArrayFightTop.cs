/*
 * Top bar for a fight, showing attacker and defender names as vertical text on two images. The
 * defender image is moved flush to the right screen edge. The bar is placed at y=fVertical.
 */
using UnityEngine;
using CSNetBase;
using MGUIElements;
using MGameDefines;
using MGUIManagement;
using MGUIGui;

namespace MGUIWindows
{
	public class DlgBattleArrayFightTop : MWindowGame
	{
		protected MWinImage mimgAtkName;
		protected MWinImage mimgDefName;

		public DlgBattleArrayFightTop(float fVertical)
		{
			Load("WindowLayouts/BattleArrayFightTop");
			// Right-aligns the defender name by its own width.
			mimgDefName.mRect.x = Screen.width - mimgDefName.mRect.width;
			SetScreenPos(new Vector3(0.0f, fVertical));
		}

		public void SetNames(string atk, string def)
		{
			string atkTemp = string.Empty;
			foreach (char c in atk)
			{
				// Puts each character on its own line; "ab" becomes "a\nb\n", keeping a trailing
				// newline.
				atkTemp += c + "\n";
			}
			string defTemp = string.Empty;
			foreach (char c in def)
			{
				defTemp += c + "\n";
			}
			mimgAtkName.SetText(atkTemp);
			mimgDefName.SetText(defTemp);
		}

		public override MWindow CreateImage(string winName)
		{
			if ("imgAtkName" == winName)
			{
				mimgAtkName = new MWinImage();
				return mimgAtkName;
			}
			if ("imgDefName" == winName)
			{
				mimgDefName = new MWinImage();
				return mimgDefName;
			}
			return base.CreateImage(winName);
		}
	}
}
