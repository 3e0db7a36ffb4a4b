/*
 * Loads a small layout holding one back button for the battle season screen and keeps that image
 * button in a field when the layout creates it; it adds no behaviour of its own.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgBattleSeasonOpFunc : MWindowGame
    {
        MWinImageBtn mbtnBattleSeasonBack;

        public DlgBattleSeasonOpFunc()
        {
            Load("WindowLayouts/BattleSeasonOpFunc");
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnBattleSeasonBack")
            {
                mbtnBattleSeasonBack = new MWinImageBtn();
                return mbtnBattleSeasonBack;
            }
            return base.CreateImage(winName);
        }
    }
}
