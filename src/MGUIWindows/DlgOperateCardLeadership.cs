/*
 * Shows the leadership the cards use against its limit, in the top-left corner 20 scaled units
 * below the given margin, hidden off the left edge until it is moved in.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgOperateCardLeadership : HorizontalMovablePanel
    {
        MTeamStatusLabel mtxtLeadership = null;

        public DlgOperateCardLeadership(float VerticalMargin)
        {
            Load("WindowLayouts/OperateCardLeadership");

            mFixedPosX = GetScreenScale(20f);
            mFixedPosY = VerticalMargin + GetScreenScale(20f);
            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void SetLeaderShip(uint nUsed, uint nMax)
        {
            mtxtLeadership.SetText(nUsed.ToString() + "/" + nMax.ToString());
            // Only going over the limit turns the text red: 45/40 is red and 40/40 stays white.
            // Each call sets the colour, so a value that drops back under the limit turns white
            // again.
            if (nUsed > nMax)
            {
                mtxtLeadership.SetTextColor(Color.red);
            }
            else
            {
                mtxtLeadership.SetTextColor(Color.white);
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtLeadership")
            {
                mtxtLeadership = new MTeamStatusLabel();
                return mtxtLeadership;
            }
            return base.CreateLabel(winName);
        }
    }
}
