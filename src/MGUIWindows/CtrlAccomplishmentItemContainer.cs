/*
 * A vertical scroll control that holds one accomplishment item list as both its only added child
 * and its movable content. It passes list resets, single-item updates and effect drawing straight
 * through to that list.
 */
using System.Collections.Generic;
using System.Linq;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    public class CtrlAccomplishmentItemContainer :  MWinVirticalScrollCtrl
    {
        private CtrlAccomplishmentItemList mItemList;

        public CtrlAccomplishmentItemContainer()
        {
            mItemList = new CtrlAccomplishmentItemList();
            // The list is what the scroll control moves, so scrolling shifts the items rather than
            // this frame.
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public void ResetItems(List<AccomplishmentInfo> itemlist)
        {
            mItemList.ResetItems(itemlist);
        }

        public void Take(AccomplishmentInfo updatedItem)
        {
            mItemList.Take(updatedItem);
        }

        public void DrawEffect()
        {
            mItemList.DrawEffect();
        }
    }
}
