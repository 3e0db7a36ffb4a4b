using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardSelectStarFilter : HorizontalMovablePanel
    {
        // in the order of InventoryCardList.EStarFilter
        static readonly string[] msBtnNames = { "FilterAllStar", "Filter5Star", "Filter4Star", "Filter3Star", "FilterBelow3Star" };

        public bool mbPendingDel = false;

        MWinImageBtn[] mFilterBtns = new MWinImageBtn[5];
        MWinImage mimgCurrent = null;

        public DlgCardSelectStarFilter(float PosX, float PosY)
        {
            Load("WindowLayouts/CardSelectStarFilter");

            // pops out to the left of the filter button
            mFixedPosX = PosX - mRect.width - GetScreenScale(10f);
            mFixedPosY = PosY;
            mHidePosX = Screen.width;
            mAnimTime = 0.2f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void UpdateStatus(InventoryCardList.EStarFilter filter)
        {
            MWinImageBtn btn = mFilterBtns[(int)filter];
            mimgCurrent.mRect.y = btn.mRect.y + (btn.mRect.height - mimgCurrent.mRect.height) / 2;
            SetScreenPos(mScreenPos);
        }

        public override MWindow CreateImage(string winName)
        {
            for (int i = 0; i < msBtnNames.Length; ++i)
            {
                if (winName == msBtnNames[i])
                {
                    mFilterBtns[i] = new MWinImageBtn();
                    return mFilterBtns[i];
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
