/*
 * A right-edge panel with two buttons that show the card list's current star filter and sort
 * order. UpdateStatus finds each label by casting the enum to an index into a fixed name table, so
 * each table must list its names in enum order.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardSelectFilterSort : HorizontalMovablePanel
    {
        static readonly string[] msFilterNames = { "All stars", "5 stars", "4 stars", "3 stars", "1-2 stars" };
        static readonly string[] msOrderNames = { "Element", "Leadership", "Level" };

        public MWinImageBtn mFilterBtn = null;
        public MWinImageBtn mSortOrderBtn = null;

        public DlgCardSelectFilterSort()
        {
            Load("WindowLayouts/CardSelectFilterSort");

            // below the back button of DlgCardOptionBackBtn
            mFixedPosX = Screen.width - mRect.width;
            // A fixed y in scaled layout units, with no vertical margin added.
            mFixedPosY = GetScreenScale(178f);
            mHidePosX = Screen.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void UpdateStatus(InventoryCardList.EStarFilter filter, InventoryCardList.ESortOrder order)
        {
            // Two-line text: filter index 1 gives "Filter" above "5 stars". An enum value past the
            // end of a table throws IndexOutOfRangeException.
            mFilterBtn.SetText("Filter\n" + msFilterNames[(int)filter]);
            mSortOrderBtn.SetText("Sort\n" + msOrderNames[(int)order]);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "FilterBtn")
            {
                mFilterBtn = new MWinImageBtn();
                return mFilterBtn;
            }
            else if (winName == "SortOrderBtn")
            {
                mSortOrderBtn = new MWinImageBtn();
                return mSortOrderBtn;
            }
            return base.CreateImage(winName);
        }
    }
}
