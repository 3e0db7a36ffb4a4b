/*
 * Shows a level-up panel with the old and new level and leadership values, plus two effect texts
 * drawn over it. While the layout loads, CreateLabel keeps the four number labels, so SetContent
 * can fill them afterwards. OnDraw counts down a three-second life that callers can poll through
 * IsAlive. Once the animation state is EAnim_None, OnDraw creates both effect displays at fixed
 * offsets from the panel and draws them after the panel.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgBaseLevelUp : HorizontalMovablePanel
    {

        MTeamStatusLabel mtxtLevelUp1;
        MTeamStatusLabel mtxtLevelUp2;
        MTeamStatusLabel mtxtLeadershipUp1;
        MTeamStatusLabel mtxtLeadershipUp2;

        LevelUpEffectDisplay mLevelUpTxt = null;
        LevelUpEffectDisplay mEnergeFullTxt = null;
        /// <summary>
        /// Seconds left before IsAlive turns false. Each OnDraw frame subtracts its delta, so the
        /// count only runs down while the panel is being drawn.
        /// </summary>
        float mAliveTime = 3.0f;

        public DlgBaseLevelUp(float VerticalMargin)
        {
            Load("WindowLayouts/BaseLevelUp");
            // Centres the panel horizontally, and vertically within the screen height less
            // VerticalMargin. For example, a height of 640, a margin of 100 and a panel of 300
            // give y = (640 - 100 - 300) / 2 = 120.
            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = (Screen.height - VerticalMargin - mRect.height) / 2;
            // The hidden position is one panel width past the left edge, and the panel is placed
            // there first, off screen.
            mHidePosX = -mRect.width;
            mAnimTime = 0.2f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        public bool IsAlive()
        {
            return mAliveTime > 0.0f;
        }


        public void SetContent(uint nPreLv, uint nPreLeadership, uint nCurLv, uint nCurLeadership)
        {
            mtxtLevelUp1.SetText(nPreLv.ToString());
            mtxtLevelUp2.SetText(nCurLv.ToString());
            mtxtLeadershipUp1.SetText(nPreLeadership.ToString());
            mtxtLeadershipUp2.SetText(nCurLeadership.ToString());
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtLevelUp1")
            {
                mtxtLevelUp1 = new MTeamStatusLabel();
                return mtxtLevelUp1;
            }
            else if (winName == "txtLevelUp2")
            {
                mtxtLevelUp2 = new MTeamStatusLabel();
                return mtxtLevelUp2;
            }
            else if (winName == "txtLeadershipUp1")
            {
                mtxtLeadershipUp1 = new MTeamStatusLabel();
                return mtxtLeadershipUp1;
            }
            else if (winName == "txtLeadershipUp2")
            {
                mtxtLeadershipUp2 = new MTeamStatusLabel();
                return mtxtLeadershipUp2;
            }
            return base.CreateLabel(winName);
        }

        public override void  OnDraw()
        {
             mAliveTime -= Time.deltaTime;
             // Each effect is built only once, while the animation state is EAnim_None. It takes
             // its position from the panel's screen position at that moment and is not moved
             // afterwards.
             if (mAnimState == HorizontalMovablePanel.EAnimState.EAnim_None)
             {
                 if (mLevelUpTxt == null)
                 {
                     Vector3 txtpos = new Vector3(GetScreenScale(125) , GetScreenScale(58), 0);
                     mLevelUpTxt = new LevelUpEffectDisplay(ScreenPos + txtpos, "GUI_MainMenu04", "level_up_txt");
                 }
                 if (mEnergeFullTxt == null)
                 {
                     Vector3 fullpos = new Vector3(GetScreenScale(318), GetScreenScale(145), 0);
                     mEnergeFullTxt = new LevelUpEffectDisplay(ScreenPos + fullpos, "GUI_MainMenu04", "level_up_energyfull_txt");
                 }
             }
           
             base.OnDraw();
             if (mLevelUpTxt != null)
             {
                 mLevelUpTxt.OnDraw();
             }

             if (mEnergeFullTxt != null)
             {
                 mEnergeFullTxt.OnDraw();
             }
        }
    }
}
