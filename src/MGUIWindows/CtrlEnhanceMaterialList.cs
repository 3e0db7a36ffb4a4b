/*
 * Vertical scroll wrapper around a single enhance card grid, which is set as the moving window;
 * ResetCards passes straight through to the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlEnhanceMaterialList: MWinVirticalScrollCtrl
    {
        CtrlEnhanceCardList mMatList;
        public CtrlEnhanceMaterialList()
        {
            mMatList = new CtrlEnhanceCardList();
            mMovableWin = mMatList;
            mChildren.Add(mMatList);
        }

        public void ResetCards(List<long> cardSrls)
        {
            mMatList.ResetCards(cardSrls);
        }
    }
}
