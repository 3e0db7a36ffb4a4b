/*
 * Vertical scroll wrapper around a single upgrade item grid, which is set as the moving window;
 * ResetData passes straight through to the grid.
 */
using UnityEngine;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlUpgradeMaterialListContainer: MWinVirticalScrollCtrl
    {
        CtrlUpgradeMaterialList mMatList;
        public CtrlUpgradeMaterialListContainer()
        {
            mMatList = new CtrlUpgradeMaterialList();
            mMovableWin = mMatList;
            mChildren.Add(mMatList);
        }

        public void ResetData(CardBase data)
        {
            mMatList.ResetData(data);
        }
    }
}
