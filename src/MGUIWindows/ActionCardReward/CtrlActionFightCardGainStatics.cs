/*
 * Shows card gain counts per star together with their total. The star list and the total label are
 * captured by the factory overrides under "StarList" and "AllCardCount", and SetGainCardCount
 * needs both of them to exist.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using MGUIElements;
    using MGameDefines;


    public class CtrlActionFightCardGainStatics : MGUIElements.MWinGroup
    {
        private CtrlActionFightCardGainStarList mStarCountList;

        private MTeamStatusLabel mAllCardCount;

        public CtrlActionFightCardGainStatics()
        {
        }

        public float Width
        {
            get
            {
                return this.mRect.width;
            }
        }
        public float Height
        {
            get
            {
                return this.mRect.height;
            }
        }
        public void SetGainCardCount(List<uint> countList)
        {
            // Pairs star i with countList[i] and stops at whichever runs out first, and the total
            // sums only the counts that were shown. With three stars and counts 2, 5, the stars
            // get 2 and 5, the third keeps its text, and the total reads 7. With counts 1, 2, 3,
            // 4, the fourth is ignored and the total is 6.
            int i = 0;
            uint num = 0u;
            foreach (CtrlActionFightCardGainStar current in this.mStarCountList.mStarList)
            {
                if (i >= countList.Count)
                {
                    break;
                }
                current.SetCount(countList[i]);
                num += countList[i];
                i++;
            }
            this.mAllCardCount.SetText(num.ToString());
        }

        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            if (winName == "StarList")
            {
                this.mStarCountList = new CtrlActionFightCardGainStarList();
                return this.mStarCountList;
            }
            return base.CreateGroup(winName);
        }

        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            if (winName == "AllCardCount")
            {
                this.mAllCardCount = new MTeamStatusLabel();
                return this.mAllCardCount;
            }
            return base.CreateLabel(winName);
        }
    }
}
