/*
 * Character-creation dialog with a name field and an invite code field, each with a placeholder
 * label, plus confirm and random-name buttons. The Create overrides capture these controls during
 * Load. The constructor then sets the fields' maximum lengths and centres the dialog. OnDraw hides
 * each placeholder once its field holds text.
 */
using UnityEngine;
using MGUIElements;
using NetMessages;
using MActionDefines;
using MGameDefines;

namespace MGUIWindows
{
    class DlgTutorialCreateCharName : MWindowGame
    {
        public MWinTextField mCharNameEdit;
        public MWinTextField mInviteCodeEdit;

        MWinImageBtn mBtnConfirmCharName;
        MWinImageBtn mBtnRandomCharName;

        MWinLabel mtxtCharNameInput;
        MWinLabel mtxtInviteCodeInput;

        public DlgTutorialCreateCharName()
        {
            Load("WindowLayouts/TutorialCreateCharName");
            // Sets a maximum length of 8 for the name and 10 for the invite code. Both fields must
            // exist in the layout for these calls to work.
            mCharNameEdit.SetMaxLen(8);
            mInviteCodeEdit.SetMaxLen(10);
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
        }

        public override void OnDraw()
        {
            // Nothing in this class shows a placeholder again, so clearing a field after typing
            // leaves its label hidden.
            if (mCharNameEdit.GetText().Length > 0)
                mtxtCharNameInput.Show(false);

            if (mInviteCodeEdit.GetText().Length > 0)
                mtxtInviteCodeInput.Show(false);

            base.OnDraw();
        }

        public override MWindow CreateTextField(string winName)
        {
            if (winName == "CharNameEdit")
            {
                mCharNameEdit = new MWinTextField();
                return mCharNameEdit;
            }
            else if (winName == "InviteCodeEdit")
            {
                mInviteCodeEdit = new MWinTextField();
                return mInviteCodeEdit;
            }
            return base.CreateTextField(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "BtnConfirmCharName")
            {
                mBtnConfirmCharName = new MWinImageBtn();
                return mBtnConfirmCharName;
            }
            else if (winName == "BtnRandomCharName")
            {
                mBtnRandomCharName = new MWinImageBtn();
                return mBtnRandomCharName;
            }
            return base.CreateImage(winName);
        }


        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtCharNameInput")
            {
                mtxtCharNameInput = new MWinLabel();
                return mtxtCharNameInput;
            }
            else if (winName == "txtInviteCodeInput")
            {
                mtxtInviteCodeInput = new MWinLabel();
                return mtxtInviteCodeInput;
            }
            return base.CreateLabel(winName);
        }


    }
}
