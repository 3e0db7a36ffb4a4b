/*
 * Left-side panel holding the base card slot used in card compositing, with a level label and two
 * prompts. ShowPickBase and ShowChangeBase switch between asking for a base card and showing the
 * chosen card's level with a change prompt. GetCardPos and GetCardScale give the slot's centre and
 * a scale that fits it, for placing a card image over the slot.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCompositeOpMainCard : HorizontalMovablePanel
    {
        public MWinImageBtn mCardSlot = null;
        protected MTeamStatusLabel mtxtLv = null;
        protected MWinLabel mtxtPickBase = null;
        protected MWinLabel mtxtChangeBase = null;

        public DlgCompositeOpMainCard(float LeftMargin, float VerticalMargin)
        {
            Load("WindowLayouts/CompositeOpMainCard");

            mFixedPosX = LeftMargin;
            // Vertically centred in the area below the margin, at the left margin, and hidden off
            // the left edge.
            mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height) / 2;
            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void SetLv(string sLv)
        {
            mtxtLv.SetText(sLv);
        }

        public void ShowChangeBase()
        {
            mtxtLv.Show(true);
            mtxtChangeBase.Show(true);
            mtxtPickBase.Show(false);
        }

        public void ShowPickBase()
        {
            mtxtLv.Show(false);
            mtxtChangeBase.Show(false);
            mtxtPickBase.Show(true);
        }

        // centre of the card slot in sprite (bottom-left) screen coordinates
        public Vector3 GetCardPos()
        {
            // GUI y grows downward, so y is flipped against the screen height: a slot at (50, 100)
            // that is 120 by 160 on a 640-high screen gives (110, 460).
            return new Vector3(mCardSlot.ScreenPos.x + mCardSlot.mRect.width / 2,
                Screen.height - mCardSlot.ScreenPos.y - mCardSlot.mRect.height / 2, 0f);
        }

        public Vector2 GetCardScale(float width, float height)
        {
            // A non-positive size would divide by zero or give a negative scale, so the unscaled 1
            // is returned.
            if (width <= 0f || height <= 0f)
            {
                return new Vector2(1f, 1f);
            }
            // The smaller ratio keeps the whole card inside the slot with its aspect unchanged: a
            // 240 by 300 card in a 120 by 160 slot gives min(0.5, 0.533) = 0.5.
            float fScale = System.Math.Min(mCardSlot.mRect.width / width, mCardSlot.mRect.height / height);
            return new Vector2(fScale, fScale);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CardSlot")
            {
                mCardSlot = new MWinImageBtn();
                return mCardSlot;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtLv")
            {
                mtxtLv = new MTeamStatusLabel();
                return mtxtLv;
            }
            else if (winName == "txtPickBase")
            {
                mtxtPickBase = new MWinLabel();
                return mtxtPickBase;
            }
            else if (winName == "txtChangeBase")
            {
                mtxtChangeBase = new MWinLabel();
                return mtxtChangeBase;
            }
            return base.CreateLabel(winName);
        }
    }
}
