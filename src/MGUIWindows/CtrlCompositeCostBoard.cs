/*
 * Cost readout with a confirm button. Both controls come from the layout hooks, so SetCost works
 * only after the layout has created txtCost.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlCompositeCostBoard: MWinGroup
    {
        MTeamStatusLabel mCost = null;
        public MWinImageBtn mCompositeCostConfirmBtn;
        public CtrlCompositeCostBoard()
        {

        }

        public void SetCost(long nCost, bool bRed)
        {
            mCost.SetText(nCost.ToString());
            // Red marks the cost: 1500 with bRed true shows "1500" in red. Otherwise the text
            // turns white, so a later call clears an earlier red.
            if (bRed)
            {
                mCost.SetTextColor(Color.red);
            }
            else
            {
                mCost.SetTextColor(Color.white);
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtCost")
            {
                mCost = new MTeamStatusLabel();
                return mCost;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "costConfirmBtn")
            {
                mCompositeCostConfirmBtn = new MWinImageBtn();
                return mCompositeCostConfirmBtn;
            }
            return base.CreateImage(winName);
        }
    }
}
