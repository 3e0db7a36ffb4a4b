/*
 * Right-side panel that wraps a card detail control instead of loading a layout, and takes that
 * control's size. It sits to the left of the right margin with a scaled 10-unit gap, 20 scaled
 * units below the vertical margin, and hides past the right edge.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgTeamCardDetail : HorizontalMovablePanel
    {
        protected CtrlTeamCardDetail mCardDetail;

        public DlgTeamCardDetail(float VerticalMargin, float RightMargin)
        {
            mCardDetail = new CtrlTeamCardDetail();
            mCardDetail.mRect.x = 0;
            mCardDetail.mRect.y = 0;
            // The panel size is copied from the control, so the panel fits its single child
            // exactly.
            mRect.width = mCardDetail.mRect.width;
            mRect.height = mCardDetail.mRect.height;
            mChildren.Add(mCardDetail);

            mFixedPosX = Screen.width - RightMargin - mRect.width - GetScreenScale(10f);
            mFixedPosY = VerticalMargin + GetScreenScale(20f);
            mHidePosX = Screen.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void SetData(CSNetBase.CardInfo info)
        {
            mCardDetail.SetData(info);
        }
    }
}
