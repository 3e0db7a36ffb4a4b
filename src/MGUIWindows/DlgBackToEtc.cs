/*
 * A settings dialog with sound, vibration and push-notification checkboxes plus account buttons.
 * Their visibility, labels and enablement depend on the platform setting and on the player's
 * account state. The checkboxes and buttons are subclasses that report their own window name on
 * click and consume the current GUI event. The dialog claims every screen position, so it also
 * receives clicks outside its rectangle.
 */
using System.Text;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    /// <summary>
    /// A checkbox that reports its own window name instead of its icon's name. It marks the event
    /// used so the same click is not handled again elsewhere.
    /// </summary>
    public class CtrlEtcCheckBox : CtrlCheckBox
    {
        public CtrlEtcCheckBox()
            : base()
        {
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0L);
                // The event is consumed only when a callback exists. Otherwise the click stays
                // available to other handlers.
                Event.current.Use();
            }
        }
    }

    /// <summary>
    /// An image button that ignores clicks while disabled and consumes the event after reporting a
    /// click.
    /// </summary>
    public class CtrlEtcImageBtn : MWinImageBtn
    {
        public CtrlEtcImageBtn()
            : base()
        {
        }

        public override void OnClick()
        {
            // The constructor disables some buttons through Enable(false), and this check is what
            // makes those buttons ignore taps.
            if (!mbEnabled)
                return;

            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0L);
                Event.current.Use();
            }
        }
    }

    public class DlgBackToEtc : MWindowGame
    {
        private CtrlEtcCheckBox mSoundSettingCheck;
        private CtrlEtcCheckBox mBackSoundSettingCheck;
        private CtrlEtcCheckBox mVibrateCheck;
        private CtrlEtcCheckBox mPushHealthInform;
        private CtrlEtcCheckBox mPushSocialInform;
        private CtrlEtcCheckBox mPushBossInform;
        private CtrlEtcImageBtn mCreateAccountBtn;
        private CtrlEtcImageBtn mLogoutAccountBtn;
        private CtrlEtcImageBtn mRealNameRegisterBtn;

        public DlgBackToEtc()
            : base()
        {
            // The constructor dereferences the fields right after this call, so the layout must
            // contain every named element that the Create overrides assign.
            Load("WindowLayouts/BackToEtc");
            
            if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
            {
                // On this platform the logout button is relabelled. The real-name button is
                // disabled once the player is flagged as adult.
                mLogoutAccountBtn.SetText(MLDB.Instance.GetString("SDK360_SwitchAccount"));
                if (MSceneData.Instance.mbIsAdult > 0)
                    mRealNameRegisterBtn.Enable(false);
            }
            else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
            {
                // not apply
                mLogoutAccountBtn.Show(false);
                mRealNameRegisterBtn.Show(false);
                mCreateAccountBtn.Show(false);
                // With three buttons hidden, the dialog is shortened by 130 scaled units before it
                // is centred.
                mRect.height -= GetScreenScale(130);
            }
            else
            {
                // An empty account id leaves only account creation usable, and an existing id
                // leaves only logout usable.
                if (MSceneData.Instance.msAccountId == string.Empty)
                    mLogoutAccountBtn.Enable(false);
                else
                    mCreateAccountBtn.Enable(false);

                mRealNameRegisterBtn.Show(false);
                // The height is reduced before centring below, so the vertical position uses the
                // shortened height.
                mRect.height -= GetScreenScale(60);
            }
            
            mSoundSettingCheck.SetText(MLDB.Instance.GetString("BackToEtc_SoundSetting"));
            mBackSoundSettingCheck.SetText(MLDB.Instance.GetString("BackToEtc_BackSoundSetting"));
            mVibrateCheck.SetText(MLDB.Instance.GetString("BackToEtc_Vibrate"));
            mPushHealthInform.SetText(MLDB.Instance.GetString("BackToEtc_PushHealthInform"));
            mPushSocialInform.SetText(MLDB.Instance.GetString("BackToEtc_PushSocialInform"));
            mPushBossInform.SetText(MLDB.Instance.GetString("BackToEtc_PushBossInform"));

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
            // Called last so the boxes reflect the current options once every control exists. The
            // method is public so owners can refresh the boxes after the options change.
            UpdateCheckBox();
        }
        
        public void UpdateCheckBox()
        {
            // Each box is shown checked when its auto option is not set. For example, a set
            // sound-setting flag shows the sound box unchecked.
            mSoundSettingCheck.Check(!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_SoundSetting));
            mBackSoundSettingCheck.Check(!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_BackSoundSetting));
            mVibrateCheck.Check(!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_VibrateSetting));
            mPushHealthInform.Check(!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Push_Health));
            mPushSocialInform.Check(!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Push_Social));
            mPushBossInform.Check(!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Push_Boss));
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CreateAccount")
            {
                mCreateAccountBtn = new CtrlEtcImageBtn();
                return mCreateAccountBtn;
            }
            else if (winName == "LogoutAccount")
            {
                mLogoutAccountBtn = new CtrlEtcImageBtn();
                return mLogoutAccountBtn;
            }
            else if (winName == "RealNameRegister")
            {
                mRealNameRegisterBtn = new CtrlEtcImageBtn();
                return mRealNameRegisterBtn;
            }

            return base.CreateImage(winName);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "SoundSetting")
            {
                mSoundSettingCheck = new CtrlEtcCheckBox();
                return mSoundSettingCheck;
            }
            else if (winName == "BackSoundSetting")
            {
                mBackSoundSettingCheck = new CtrlEtcCheckBox();
                return mBackSoundSettingCheck;
            }
            else if (winName == "VibrateSetting")
            {
                mVibrateCheck = new CtrlEtcCheckBox();
                return mVibrateCheck;
            }
            else if (winName == "PushHealthInform")
            {
                mPushHealthInform = new CtrlEtcCheckBox();
                return mPushHealthInform;
            }
            else if (winName == "PushSocialInform")
            {
                mPushSocialInform = new CtrlEtcCheckBox();
                return mPushSocialInform;
            }
            else if (winName == "PushBossInform")
            {
                mPushBossInform = new CtrlEtcCheckBox();
                return mPushBossInform;
            }

            return base.CreateGroup(winName);
        }

        /// <summary>
        /// Returning true for every position makes the dialog take all clicks, including those
        /// outside its own rectangle.
        /// </summary>
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        public override void OnClick()
        {
            if (mCallback != null)
                mCallback.OnClicked(mWinName, 0L);
        }
    }
}
