/*
 * Cost box for the composite panels. Load builds the layout, and the hooks keep the cost board and
 * the caption image, which SetCost and SetSaleMode use. The board is public so its confirm button
 * can be reached from the owning panel.
 */
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlCompositeCost: MWindowGameCtrl
    {
        public CtrlCompositeCostBoard mCostBoard = null;
        MWinImage mtxtNeedCost;
        public CtrlCompositeCost()
        {
            Load("WindowLayouts/CompositeCost");
        }

		public void SetCost(long nCost, bool bRed)
        {
            mCostBoard.SetCost(nCost, bRed);
        }

        public void SetSaleMode()
        {
            mtxtNeedCost.InitImage("GUI_MainMenu_New", "card_sell_cost_txt");
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "CostBoard")
            {
                mCostBoard = new CtrlCompositeCostBoard();
                return mCostBoard;
            }
            return base.CreateGroup(winName);
        }
        public override MWindow CreateImage(string winName)
        {
            if (winName == "txtNeedCost")
            {
                mtxtNeedCost = new MWinImage();
                return mtxtNeedCost;
            }
            return base.CreateImage(winName);
        }
    }
}
