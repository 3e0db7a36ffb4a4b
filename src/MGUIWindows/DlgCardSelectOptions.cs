/*
 * Base for popup option lists. A subclass passes its layout and the widget names of its buttons in
 * the order of the enum they stand for, and MarkCurrent moves a marker image beside the button at
 * a given index. The popup is placed to the left of the position it is given, starts hidden past
 * the right screen edge and uses an animation time of 0.2.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    // A popup list of option buttons beside the card selection's filter or sort button; the current option is marked.
    public class DlgCardSelectOptions : HorizontalMovablePanel
    {
        string[] msBtnNames;

        public bool mbPendingDel = false;

        MWinImageBtn[] mBtns;
        MWinImage mimgCurrent = null;

        public DlgCardSelectOptions(string sLayout, string[] btnNames, float PosX, float PosY)
        {
            // The names and the button array must exist before Load, because CreateImage reads
            // msBtnNames and fills mBtns while the layout is built.
            msBtnNames = btnNames;
            mBtns = new MWinImageBtn[btnNames.Length];
            Load(sLayout);

            // pops out to the left of its button
            mFixedPosX = PosX - mRect.width - GetScreenScale(10f);
            // Example: PosX 600, a 200-wide panel and a 10-unit gap at scale 1 put the panel at x
            // 390.
            mFixedPosY = PosY;
            mHidePosX = Screen.width;
            mAnimTime = 0.2f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        protected void MarkCurrent(int nIdx)
        {
            MWinImageBtn btn = mBtns[nIdx];
            // Centres the marker vertically on the button: a button at y 100 that is 60 high, with
            // a 20-high marker, puts the marker at y 120. Needs an in-range index and a layout
            // that defines imgCurrent.
            mimgCurrent.mRect.y = btn.mRect.y + (btn.mRect.height - mimgCurrent.mRect.height) / 2;
            // Re-applies the panel's unchanged screen position after the marker's local offset has
            // changed.
            SetScreenPos(mScreenPos);
        }

        public override MWindow CreateImage(string winName)
        {
            for (int i = 0; i < msBtnNames.Length; ++i)
            {
                if (winName == msBtnNames[i])
                {
                    mBtns[i] = new MWinImageBtn();
                    return mBtns[i];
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
                // Every click is reported as the popup's own name with 0, never as one of the
                // option buttons.
                mCallback.OnClicked(mWinName, 0L);
            }
        }
    }
}
