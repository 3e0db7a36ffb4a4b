/*
 * Small left-side movable board showing the player's friend point total. It rests 40 scaled units
 * from the left edge and 20 below the vertical margin, and starts hidden one panel width off the
 * left edge. SetFriendPonit writes the number into the label captured by CreateLabel.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;
    using CSNetBase;

    public class DlgSocialFriendPtBoard : HorizontalMovablePanel
    {
        private MTeamStatusLabel mTxtFriendPt;

        public DlgSocialFriendPtBoard(float VerticalMargin)
        {
            this.Load("WindowLayouts/SocialFriendPtBoard");
            this.mFixedPosX = base.GetScreenScale(40f);
            this.mFixedPosY = VerticalMargin + base.GetScreenScale(20f);
            this.mHidePosX = -this.mRect.width;
            base.SetScreenPos(new Vector3(this.mHidePosX, this.mFixedPosY, 0f));
        }

        public void SetFriendPonit(uint pt)
        {
            this.mTxtFriendPt.SetText(pt.ToString());
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TxtFriendPt")
            {
                this.mTxtFriendPt = new MTeamStatusLabel();
                return this.mTxtFriendPt;
            }
            return base.CreateLabel(winName);
        }
    }
}
