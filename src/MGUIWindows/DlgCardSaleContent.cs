/*
 * Sliding sale panel that stacks the sale-mode material grid above a centred sale cost box, 10
 * scaled units apart, and starts off the left edge of the screen.
 */
using MGameDefines;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardSaleContent: HorizontalMovablePanel
    {
        public CtrlCardEnhanceMaterial mSaleMaterial;
        public CtrlCompositeCost mCost;

        public DlgCardSaleContent(float VerticalMargin, float HorizontalMargin)
        {
            mSaleMaterial = new CtrlCardEnhanceMaterial();
            mCost = new CtrlCompositeCost();
            mRect.width = mSaleMaterial.mRect.width;
            mRect.height = mSaleMaterial.mRect.height + GetScreenScale(10) + mCost.mRect.height;
            mChildren.Add(mSaleMaterial);
            mSaleMaterial.SetSaleMode();
            mCost.mRect.x = (mRect.width - mCost.mRect.width) / 2;
            mCost.mRect.y = mSaleMaterial.mRect.height + GetScreenScale(10);
            mChildren.Add(mCost);
            mCost.SetSaleMode();

            // The fixed x centres the panel in the screen width less the margin: a 1280 screen, a
            // 600 wide panel and an 80 margin give (1280 - 600 - 80) / 2 = 300.
            mFixedPosX = (Screen.width - mRect.width - HorizontalMargin) / 2;
            mFixedPosY = VerticalMargin + GetScreenScale(20);

            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }
    }
}
