/*
 * Holds the per-star card count labels for a fight result. The list's CreateGroup override creates
 * star groups in the order the layout requests them. Each star creates its own count label through
 * CreateLabel, and SetCount then writes a number into that label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlActionFightCardGainStar : MGUIElements.MWinGroup
    {
        private MTeamStatusLabel mGainCardCount;

        public CtrlActionFightCardGainStar() : base()
        {
        }

        public void SetCount(uint cnt)
        {
            mGainCardCount.SetText(cnt.ToString());
        }

        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            switch (winName)
            {
                case "GainCardCount":
                    mGainCardCount = new MTeamStatusLabel();
                    return mGainCardCount;
                default:
                    return base.CreateLabel(winName);
            }
        }
    }

    public class CtrlActionFightCardGainStarList : MGUIElements.MWinGroup
    {
        public List<CtrlActionFightCardGainStar> mStarList = new List<CtrlActionFightCardGainStar>();

        public CtrlActionFightCardGainStarList() : base()
        {
        }

        /// <summary>
        /// Any group name containing "Star" becomes a star control. This makes mStarList order the
        /// creation order, which is the order that counts are matched to.
        /// </summary>
        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            if (winName.Contains("Star"))
            {
                CtrlActionFightCardGainStar ctrl = new CtrlActionFightCardGainStar();
                this.mStarList.Add(ctrl);
                return ctrl;
            }

            return base.CreateGroup(winName);
        }
    }
}
