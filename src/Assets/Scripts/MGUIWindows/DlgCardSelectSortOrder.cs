using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardSelectSortOrder : HorizontalMovablePanel
    {
        // in the order of InventoryCardList.ESortOrder
        static readonly string[] msBtnNames = { "SortByElement", "SortByLeadership", "SortByCardLv" };

        public bool mbPendingDel = false;

        MWinImageBtn[] mOrderBtns = new MWinImageBtn[3];
        MWinImage mimgCurrent = null;

        public DlgCardSelectSortOrder(float PosX, float PosY)
        {
            Load("WindowLayouts/CardSelectSortOrder");

            // pops out to the left of the sort button
            mFixedPosX = PosX - mRect.width - GetScreenScale(10f);
            mFixedPosY = PosY;
            mHidePosX = Screen.width;
            mAnimTime = 0.2f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void UpdateStatus(InventoryCardList.ESortOrder order)
        {
            MWinImageBtn btn = mOrderBtns[(int)order];
            mimgCurrent.mRect.y = btn.mRect.y + (btn.mRect.height - mimgCurrent.mRect.height) / 2;
            SetScreenPos(mScreenPos);
        }

        public override MWindow CreateImage(string winName)
        {
            for (int i = 0; i < msBtnNames.Length; ++i)
            {
                if (winName == msBtnNames[i])
                {
                    mOrderBtns[i] = new MWinImageBtn();
                    return mOrderBtns[i];
                }
            }
            if (winName == "imgCurrent")
            {
                mimgCurrent = new MWinImage();
                return mimgCurrent;
            }
            return base.CreateImage(winName);
        }

        // modal: a press anywhere closes it
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0L);
            }
        }
    }
}
