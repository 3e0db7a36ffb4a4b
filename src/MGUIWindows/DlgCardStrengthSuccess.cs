/*
 * A short-lived notice shown after a card is strengthened, with an attribute title image and the
 * amount added. It sits centred in the screen area below the vertical margin and hides off the
 * left edge. Each OnDraw subtracts the frame time from a three-second budget, and IsAlive turns
 * false once that budget runs out, so the owner can poll it to know when to remove the notice.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardStrengthSuccess : HorizontalMovablePanel
    {
        MWinImage mimgAttrName = null;
        MTeamStatusLabel mtxtEffect = null;
        float mAliveTime = 3.0f;

        public DlgCardStrengthSuccess(float VerticalMargin)
        {
            Load("WindowLayouts/CardStrengthSuccess");

            mFixedPosX = (Screen.width - mRect.width) / 2;
            // Centred in the area below the margin: a 640-high screen, a margin of 100 and a
            // 140-high panel give 100 + 200 = 300.
            mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height) / 2;
            mHidePosX = -mRect.width;
            mAnimTime = 0.2f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public bool IsAlive()
        {
            return mAliveTime > 0.0f;
        }

        // sAttrElement: the attribute's title image (card_strengthen_hp, ...), sAddNum: the amount added
        public void SetContent(string sAttrElement, string sAddNum)
        {
            mimgAttrName.InitImage("GUI_MainMenu04", sAttrElement);
            // sAddNum is shown as given after a plus sign, so "25" reads "+25".
            mtxtEffect.SetText("+" + sAddNum);
        }

        public override void OnDraw()
        {
            // The countdown advances only on frames where the panel is drawn.
            mAliveTime -= Time.deltaTime;
            base.OnDraw();
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "imgAttrName")
            {
                mimgAttrName = new MWinImage();
                return mimgAttrName;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtEffect")
            {
                mtxtEffect = new MTeamStatusLabel();
                return mtxtEffect;
            }
            return base.CreateLabel(winName);
        }
    }
}
