/*
 * A checkbox control built from a shared layout, made of a check icon and a text label. Check
 * swaps the icon image and records the state. Clicks only report to the callback and never toggle
 * the state. Subclasses adjust the loaded layout through PostLoad.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlCheckBox : MWindowGameCtrl
    {
        protected MWinImage mCheckIcon;
        protected MWinLabel mCheckText;
        protected bool mbChecked;

        public CtrlCheckBox()
            : base()
        {
            Load("WindowLayouts/UICheckBox");
            // PostLoad is virtual and runs inside the base constructor. A subclass override
            // therefore runs before the subclass's own constructor body and field initialisers
            // have taken effect.
            PostLoad();
        }

        virtual protected void PostLoad()
        {
        }

        /// <summary>
        /// The stored flag is changed only here, and clicking does not call this method. The owner
        /// must call it again for the icon to change.
        /// </summary>
        public void Check(bool bCheck)
        {
            mbChecked = bCheck;
            if (mbChecked)
                mCheckIcon.InitImage("GUI_MainMenu", "check_box_checked");
            else
                mCheckIcon.InitImage("GUI_MainMenu", "check_box_unchecked");
        }

        public override void SetText(string sText)
        {
            mCheckText.SetText(sText);
        }

        public void SetAlpha(float alpha)
        {
            mCheckIcon.SetImgAlpha(alpha);
            mCheckText.SetTextAlpha(alpha);
        }

        /// <summary>
        /// Reports the check icon's window name rather than the checkbox's own name. Callers that
        /// tell boxes apart by name need a subclass override, as CtrlEtcCheckBox has.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
                mCallback.OnClicked(mCheckIcon.mWinName, 0L);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CheckIcon")
            {
                mCheckIcon = new MWinImage();
                return mCheckIcon;
            }

            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "CheckText")
            {
                mCheckText = new MWinLabel();
                return mCheckText;
            }

            return base.CreateLabel(winName);
        }
    }
}
