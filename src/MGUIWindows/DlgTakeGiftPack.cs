/*
 * Centred modal dialog for typing a gift code of up to 8 characters. A hint label shows only while
 * the field is empty and is rechecked on every draw. Contains accepts presses anywhere, but
 * OnClick reports only those that fall outside the dialog's rectangle, as its own name with 0.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgTakeGiftPack : MWindowGame
    {
        public MWinTextField mGiftCodeEdit;

        MWinImageBtn mBtnConfirmCode;
        MWinLabel mtxtGiftCodeInput;

        public DlgTakeGiftPack()
        {
            Load("WindowLayouts/TakeGiftPack");
            // Runs after Load, which created the field through CreateTextField.
            mGiftCodeEdit.SetMaxLen(8);
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
        }

        public override void OnDraw()
        {
            mtxtGiftCodeInput.Show(mGiftCodeEdit.GetText().Length == 0);

            base.OnDraw();
        }

        // modal: a press outside the dialog closes it
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        public override void OnClick()
        {
            // The rectangle is built from the screen position so it can be tested against the GUI
            // mouse position in the same coordinates.
            Rect rcDialog = new Rect(mScreenPos.x, mScreenPos.y, mRect.width, mRect.height);
            if (mCallback != null && !rcDialog.Contains(Event.current.mousePosition))
            {
                mCallback.OnClicked(mWinName, 0L);
            }
        }

        public override MWindow CreateTextField(string winName)
        {
            if (winName == "GiftCodeEdit")
            {
                mGiftCodeEdit = new MWinTextField();
                return mGiftCodeEdit;
            }
            return base.CreateTextField(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "BtnConfirmCode")
            {
                mBtnConfirmCode = new MWinImageBtn();
                return mBtnConfirmCode;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtGiftCodeInput")
            {
                mtxtGiftCodeInput = new MWinLabel();
                return mtxtGiftCodeInput;
            }
            return base.CreateLabel(winName);
        }
    }
}
