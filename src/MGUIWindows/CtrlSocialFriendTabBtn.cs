/*
 * A tab button that reports clicks with an id of 0 and draws itself tinted gray unless its owner
 * sets mbSelected.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlSocialFriendTabBtn : MWinImageBtn
    {
        public bool mbSelected;
        public CtrlSocialFriendTabBtn()
        {
        }
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0);
            }
        }
        public override void OnDraw()
        {
            // The previous GUI color is restored after drawing so the gray tint does not carry
            // over to controls drawn later.
            Color oldcolor = GUI.color;
            if (!mbSelected)
            {
                GUI.color = Color.gray;
            }
            base.OnDraw();
            if (!mbSelected)
            {
                GUI.color = oldcolor;
            }
        }
    }
}
