/*
 * A centred account-creation dialog that builds an account text field and two password fields from
 * its layout. It limits the account and first password fields to 12 characters. The fields are
 * public so the owner can read them.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCreateAccount : MWindowGame
    {
        public MWinTextField mAccountEdit;
        public MWinPasswordField mPWEdit;
        public MWinPasswordField mConfirmPWEdit;

        public DlgCreateAccount()
            : base()
        {
            // The field assignments in the Create overrides happen during this call, and the
            // length limits below depend on them.
            Load("WindowLayouts/DlgCreateAccount");

            mAccountEdit.SetMaxLen(12);
            mPWEdit.SetMaxLen(12);
            
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
        }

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
            else if (winName == "ConfirmPWEdit")
            {
                mConfirmPWEdit = new MWinPasswordField();
                return mConfirmPWEdit;
            }

            return base.CreatePasswordField(winName);
        }
    }
}
