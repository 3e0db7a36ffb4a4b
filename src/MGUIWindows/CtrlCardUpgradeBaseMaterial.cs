/*
 * Base-material slot for upgrades: a medium card with a centred yellow hint label on top. It
 * reports clicks only while mbPickable is set and draws grey while mbUsable is clear; both public
 * flags are set from outside before drawing.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlCardUpgradeBaseMaterial: CtrlCardMedium
    {
        MWinLabel mHint;
        public bool mbPickable;
        public bool mbUsable;
        public CtrlCardUpgradeBaseMaterial()
            : base()
        {
            // The hint area sits 25 scaled units in from the card's corner and is 100 by 150
            // scaled units.
            mHint = new MWinLabel();
            mHint.mRect = new Rect(GetScreenScale(25), GetScreenScale(25), GetScreenScale(100), GetScreenScale(150));
            mHint.mWinName = "hint";
            mHint.mStaticText = new MGUIStaticText();
            mHint.mStaticText.AlignVertical = MGUIAlignment.Align_Center;            
            mHint.mStaticText.AlignHorizontal = MGUIAlignment.Align_Center;
            mHint.mStaticText.TextColor = Color.yellow;
            mChildren.Add(mHint);
        }

        public void SetHint(string sHint)
        {
            mHint.SetText(sHint);
        }

        public override void OnClick()
        {
            if (mCallback != null && mbPickable)
            {
                mCallback.OnClicked("CardUpgradeBaseMaterial", 0);
            }
        }
        public override void OnDraw()
        {
            // The tint is restored only when it was changed, so a usable card draws with whatever
            // GUI.color was already in effect.
            Color oldc = GUI.color;
            if (!mbUsable)
            {
                GUI.color = Color.grey;
            }
            base.OnDraw();
            if (!mbUsable)
            {
                GUI.color = oldc;
            }
        }
    }
}
