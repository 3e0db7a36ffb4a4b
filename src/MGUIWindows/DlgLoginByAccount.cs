/*
 * Account login dialog, centred on screen, with public account and password fields that the two
 * Create overrides supply while the layout loads.
 */
using UnityEngine;
using MGUIElements;
using NetMessages;
using MActionDefines;
using MGameDefines ;

namespace MGUIWindows
{
    public class DlgLoginByAccount : MWindowGame
    {
        public DlgLoginByAccount()
        {
            Load("WindowLayouts/LoginByAccount");

            // Both fields get a maximum length of 12 right after Load. This needs the layout to
            // name both AccountEdit and PWEdit.
            mAccountEdit.SetMaxLen(12);
            mPWEdit.SetMaxLen(12);

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
        }

        public MWinTextField mAccountEdit;
        public MWinPasswordField mPWEdit;

        public override MWindow CreateTextField(string winName)
        {
            if (winName == "AccountEdit")
            {
                mAccountEdit = new MWinTextField();
                return mAccountEdit;
            }
            return base.CreateTextField(winName);
        }

        public override MWindow CreatePasswordField(string winName)
        {
            if (winName == "PWEdit")
            {
                mPWEdit = new MWinPasswordField();
                return mPWEdit;
            }
            return base.CreatePasswordField(winName);
        }
    }
}
