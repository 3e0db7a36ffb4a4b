/*
 * A three-part horizontal bar whose left and right caps keep their layout widths while the centre
 * piece stretches with the ratio of current to maximum value. Update only stores the values, and
 * the sizes are recomputed on each draw.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlProgressBar : MWinGroup
    {
        private float mMaxValue;
        private float mCurValue;

        private MWindow mBarLeft;
        private MWindow mBarCenter;
        private MWindow mBarRight;

        public CtrlProgressBar()
            : base()
        {
        }

        /// <summary>
        /// The value is clamped only from above. For example, Update(100, 150) stores 100, so the
        /// bar never draws wider than full.
        /// </summary>
        public void Update(float max, float cur)
        {
            mMaxValue = max;
            mCurValue = cur;

            if (mCurValue > mMaxValue)
                mCurValue = mMaxValue;
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ProgressBarLeft")
            {
                mBarLeft = new MWinImage();
                return mBarLeft;
            }
            else if (winName == "ProgressBarCenter")
            {
                mBarCenter = new MWinImage();
                return mBarCenter;
            }
            else if (winName == "ProgressBarRight")
            {
                mBarRight = new MWinImage();
                return mBarRight;
            }
            
            return base.CreateImage(winName);
        }

        public override void OnDraw()
        {
            // When the maximum is zero or less, the pieces keep their current sizes, which also
            // avoids dividing by zero.
            if (mMaxValue > 0)
            {
                // For example, a group 200 wide with caps of 10 each gives 180. At 50 of 100 the
                // centre becomes 90 wide, and the right cap moves to the centre's x plus 90.
                float fCenterMaxWidth = mRect.width - mBarLeft.mRect.width - mBarRight.mRect.width;
                mBarCenter.mRect.width = fCenterMaxWidth * mCurValue / mMaxValue;
                mBarRight.mRect.x = mBarCenter.mRect.x + mBarCenter.mRect.width;
            }

            base.OnDraw();
        }
    }
}
