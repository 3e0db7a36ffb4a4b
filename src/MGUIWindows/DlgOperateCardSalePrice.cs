/*
 * Shows a card sale price as a plain number in the top-left corner below the given margin, hidden
 * off the left edge until it is moved in; it uses the same fixed spot as the leadership panel.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgOperateCardSalePrice : HorizontalMovablePanel
    {
        MTeamStatusLabel mtxtSalePrice = null;

        public DlgOperateCardSalePrice(float VerticalMargin)
        {
            Load("WindowLayouts/OperateCardSalePrice");

            mFixedPosX = GetScreenScale(20f);
            mFixedPosY = VerticalMargin + GetScreenScale(20f);
            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void SetPrice(uint nPrice)
        {
            mtxtSalePrice.SetText(nPrice.ToString());
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtSalePrice")
            {
                mtxtSalePrice = new MTeamStatusLabel();
                return mtxtSalePrice;
            }
            return base.CreateLabel(winName);
        }
    }
}
