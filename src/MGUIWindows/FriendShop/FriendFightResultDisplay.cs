/*
 * Short-lived message popup that fades out. It is centred horizontally and placed one panel height
 * above the screen's vertical middle, then counts down 2.0 and fades over 1.0 in the base panel's
 * time units.
 */
using UnityEngine;

namespace MGUIWindows
{
    public class FriendFightResultDisplay : MGUIElements.MWinFadablePanel
    {
        public FriendFightResultDisplay(string Msg)
        {
            this.Load("WindowLayouts/MessageDisplay");

            this.SetScreenPos(new Vector3((Screen.width - this.mRect.width) / 2, Screen.height / 2 - this.mRect.height, 0));
            this.mCountDownTime = 2.0f;
            this.mFadeTime = 1.0f;

            this.SetText(Msg);
        }
    }
}
