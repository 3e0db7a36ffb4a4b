/*
 * Builds a vertical column of main-menu buttons with small count badges. UpdateLayout restacks the
 * buttons top to bottom for either the main scene or a sub-scene, showing the boss-invite, back,
 * accomplishment and settings buttons only where they apply. It then moves existing badges to
 * follow their buttons and sets the group height to the end of the stack. Each Set*Alarm method
 * creates its badge on first use, adds it as a child, and afterwards only changes its text and
 * visibility.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlMainFunctionList : MWinGroup
    {
        /// <summary>
        /// Decides how SetPKAlarm and SetActionAlarm show their badge: ENone hides it, EItemCnt
        /// shows a count, and EEventOn shows the letter E.
        /// </summary>
        public enum EBtnStatus
        {
            ENone,
            EItemCnt,
            EEventOn
        };

        /// <summary>
        /// Chooses which optional buttons UpdateLayout shows and stacks.
        /// </summary>
        public enum EShowStatus
        {
            EShowStatus_MainScene,
            EShowStatus_SubScene
        };

        public MWinImageBtn mBossInviteBtn;
        public MWinImageBtn mActionBtn;
        MWinImageBtn mShopBtn;
        MWinImageBtn mBackBtn;
        public MWinImageBtn mQuestBtn;
        public MWinImageBtn mFormationBtn;
        public MWinImageBtn mPKBtn;
        MWinImageBtn mFamousBtn;
        MWinImageBtn mMailBtn;
        MWinImageBtn mFriendBtn;
        MWinImageBtn mBagBtn;
        MWinImageBtn mAccomplishBtn;
        MWinImageBtn mSettingBtn;
        
        /// <summary>
        /// Each badge stays null until its Set*Alarm call first receives a non-zero value or
        /// status.
        /// </summary>
        CtrlMainFuncAlarm mMailAlarm;
        CtrlMainFuncAlarm mFriendAlarm;
        CtrlMainFuncAlarm mActionAlarm;
        CtrlMainFuncAlarm mPKAlarm;
        CtrlMainFuncAlarm mFormationAlarm;
        CtrlMainFuncAlarm mAccomplishAlarm;

        public CtrlMainFunctionList()
        {
        }

        /// <summary>
        /// Only the y position changes; x comes from the layout. Each button is followed by a gap
        /// of 5 screen-scaled units.
        /// </summary>
        protected void AppendBtn(ref float fPosY, MWinImageBtn btn)
        {
            btn.mRect.y = fPosY;
            fPosY += (btn.mRect.height + GetScreenScale(5));
        }

        public void UpdateLayout(EShowStatus eStatus)
        {
            // The starting offset of 5 is not screen-scaled, unlike the gaps between buttons.
            float fPosY = 5;

            if (eStatus == EShowStatus.EShowStatus_MainScene)
            {
                // The boss invite button appears and takes a place in the stack only when the
                // account has a random boss node serial above zero.
                if (MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl > 0)
                {
                    mBossInviteBtn.Show(true);
                    AppendBtn(ref fPosY, mBossInviteBtn);
                }
                else
                {
                    mBossInviteBtn.Show(false);
                }
                mBackBtn.Show(false);
            }
            else if (eStatus == EShowStatus.EShowStatus_SubScene)
            {
                mBackBtn.Show(true);
                mBossInviteBtn.Show(false);
                AppendBtn(ref fPosY, mBackBtn);
            }

            // These nine buttons are stacked in both modes. Their visibility is not changed here,
            // so a hidden one still keeps its space.
            AppendBtn(ref fPosY, mShopBtn);
            AppendBtn(ref fPosY, mActionBtn);
            AppendBtn(ref fPosY, mQuestBtn);
            AppendBtn(ref fPosY, mFormationBtn);
            AppendBtn(ref fPosY, mPKBtn);
            
            AppendBtn(ref fPosY, mFamousBtn);
            AppendBtn(ref fPosY, mMailBtn);
            AppendBtn(ref fPosY, mFriendBtn);
            AppendBtn(ref fPosY, mBagBtn);

            // In a sub-scene these two buttons are hidden and left out of the stack.
            if (eStatus == EShowStatus.EShowStatus_MainScene)
            {
                mAccomplishBtn.Show(true);
                AppendBtn(ref fPosY, mAccomplishBtn);

                mSettingBtn.Show(true);
                AppendBtn(ref fPosY, mSettingBtn);
            }
            else
            {
                mAccomplishBtn.Show(false);
                mSettingBtn.Show(false);
            }

            // Badges have to move after the buttons, because their positions come from the new
            // button y values.
            UpdateAlarmPos();

            // The height includes the trailing gap: eleven 60-unit buttons at scale 1 give 5 + 11
            // × 65 = 720.
            mRect.height = fPosY;
        }

        /// <summary>
        /// Places each badge 5 scaled units up and left of its button's top-left corner, skipping
        /// badges not yet created.
        /// </summary>
        protected void UpdateAlarmPos()
        {
            if (mActionAlarm != null)
            {
                mActionAlarm.mRect.x = mActionBtn.mRect.x - GetScreenScale(5);
                mActionAlarm.mRect.y = mActionBtn.mRect.y - GetScreenScale(5);
            }
            if (mPKAlarm != null)
            {
                mPKAlarm.mRect.x = mPKBtn.mRect.x - GetScreenScale(5);
                mPKAlarm.mRect.y = mPKBtn.mRect.y - GetScreenScale(5);
            }
            if (mMailAlarm != null)
            {
                mMailAlarm.mRect.x = mMailBtn.mRect.x - GetScreenScale(5);
                mMailAlarm.mRect.y = mMailBtn.mRect.y - GetScreenScale(5);
            }
            if (mFriendAlarm != null)
            {
                mFriendAlarm.mRect.x = mFriendBtn.mRect.x - GetScreenScale(5);
                mFriendAlarm.mRect.y = mFriendBtn.mRect.y - GetScreenScale(5);
            }
            if (mFormationAlarm != null)
            {
                mFormationAlarm.mRect.x = mFormationBtn.mRect.x - GetScreenScale(5);
                mFormationAlarm.mRect.y = mFormationBtn.mRect.y - GetScreenScale(5);
            }
            if (mAccomplishAlarm != null)
            {
                mAccomplishAlarm.mRect.x = mAccomplishBtn.mRect.x - GetScreenScale(5);
                mAccomplishAlarm.mRect.y = mAccomplishBtn.mRect.y - GetScreenScale(5);
            }
        }

        /// <summary>
        /// Does nothing while the mail button is hidden, so a count sent then is lost until the
        /// next call. A positive count updates or creates the badge, and zero hides an existing
        /// one.
        /// </summary>
        public void SetMailAlarm(uint nCnt)
        {
            if (!mMailBtn.IsShow)
                return;

            if (nCnt > 0)
            {
                if (mMailAlarm != null)
                {
                    mMailAlarm.SetText(nCnt.ToString());
                    mMailAlarm.Show(true);
                }
                else
                {
                    // The new badge is appended to mChildren once; later calls only update it.
                    mMailAlarm = new CtrlMainFuncAlarm();
                    mMailAlarm.mRect.x = mMailBtn.mRect.x - GetScreenScale(5);
                    mMailAlarm.mRect.y = mMailBtn.mRect.y - GetScreenScale(5);
                    mMailAlarm.SetText(nCnt.ToString());
                    mChildren.Add(mMailAlarm);
                }
            }
            else
            {
                if (mMailAlarm != null)
                    mMailAlarm.Show(false);
            }
        }

        /// <summary>
        /// Follows the same rules as SetMailAlarm, guarded by the friend button's visibility.
        /// </summary>
        public void SetFriendAlarm(uint nCnt)
        {
            if (!mFriendBtn.IsShow)
                return;

            if (nCnt > 0)
            {
                if (mFriendAlarm != null)
                {
                    mFriendAlarm.SetText(nCnt.ToString());
                    mFriendAlarm.Show(true);
                }
                else
                {
                    mFriendAlarm = new CtrlMainFuncAlarm();
                    mFriendAlarm.mRect.x = mFriendBtn.mRect.x - GetScreenScale(5);
                    mFriendAlarm.mRect.y = mFriendBtn.mRect.y - GetScreenScale(5);
                    mFriendAlarm.SetText(nCnt.ToString());
                    mChildren.Add(mFriendAlarm);
                }
            } 
            else
            {
                if (mFriendAlarm != null)
                    mFriendAlarm.Show(false);
            }
        }

        /// <summary>
        /// Has no visibility check on the PK button. Any status other than ENone first makes sure
        /// the badge exists and is shown, but EItemCnt with a zero count then hides it again, so a
        /// badge can be created only to be hidden.
        /// </summary>
        public void SetPKAlarm(EBtnStatus status, uint itemCnt)
        {
            if (status != EBtnStatus.ENone)
            {
                if (mPKAlarm != null)
                {
                    mPKAlarm.Show(true);
                }
                else
                {
                    mPKAlarm = new CtrlMainFuncAlarm();
                    mPKAlarm.mRect.x = mPKBtn.mRect.x - GetScreenScale(5);
                    mPKAlarm.mRect.y = mPKBtn.mRect.y - GetScreenScale(5);
                    mChildren.Add(mPKAlarm);
                }

                if (status == EBtnStatus.EItemCnt && itemCnt > 0)
                {
                    mPKAlarm.SetText(itemCnt.ToString());
                }
                else if (status == EBtnStatus.EEventOn)
                {
                    // The event state shows the fixed letter E instead of a number.
                    mPKAlarm.SetText("E");
                }
                else
                {
                    mPKAlarm.Show(false);
                }
            }
            else
            {
                if (mPKAlarm != null)
                    mPKAlarm.Show(false);
            }
        }

        /// <summary>
        /// Uses the same branching as SetPKAlarm, applied to the action button's badge.
        /// </summary>
        public void SetActionAlarm(EBtnStatus status, uint itemCnt)
        {
            if (status != EBtnStatus.ENone)
            {
                if (mActionAlarm != null)
                {
                    mActionAlarm.Show(true);
                }
                else
                {
                    mActionAlarm = new CtrlMainFuncAlarm();
                    mActionAlarm.mRect.x = mActionBtn.mRect.x - GetScreenScale(5);
                    mActionAlarm.mRect.y = mActionBtn.mRect.y - GetScreenScale(5);
                    mChildren.Add(mActionAlarm);
                }

                if (status == EBtnStatus.EItemCnt && itemCnt > 0)
                {
                    mActionAlarm.SetText(itemCnt.ToString());
                }
                else if (status == EBtnStatus.EEventOn)
                {
                    mActionAlarm.SetText("E");
                }
                else
                {
                    mActionAlarm.Show(false);
                }
            }
            else
            {
                if (mActionAlarm != null)
                    mActionAlarm.Show(false);
            }
        }

        /// <summary>
        /// Follows the same rules as SetMailAlarm, guarded by the formation button's visibility.
        /// </summary>
        public void SetFormationAlarm(uint itemCnt)
        {
            if (!mFormationBtn.IsShow)
                return;

            if (itemCnt > 0)
            {
                if (mFormationAlarm != null)
                {
                    mFormationAlarm.SetText(itemCnt.ToString());
                    mFormationAlarm.Show(true);
                }
                else
                {
                    mFormationAlarm = new CtrlMainFuncAlarm();
                    mFormationAlarm.mRect.x = mFormationBtn.mRect.x - GetScreenScale(5);
                    mFormationAlarm.mRect.y = mFormationBtn.mRect.y - GetScreenScale(5);
                    mFormationAlarm.SetText(itemCnt.ToString());
                    mChildren.Add(mFormationAlarm);
                }
            }
            else
            {
                if (mFormationAlarm != null)
                    mFormationAlarm.Show(false);
            }
        }

        /// <summary>
        /// Guarded by the accomplishment button, which UpdateLayout hides in sub-scenes, so calls
        /// made there have no effect.
        /// </summary>
        public void SetAccomplishAlarm(uint nCnt)
        {
            if (!mAccomplishBtn.IsShow)
                return;

            if (nCnt > 0)
            {
                if (mAccomplishAlarm != null)
                {
                    mAccomplishAlarm.SetText(nCnt.ToString());
                    mAccomplishAlarm.Show(true);
                }
                else
                {
                    mAccomplishAlarm = new CtrlMainFuncAlarm();
                    mAccomplishAlarm.mRect.x = mAccomplishBtn.mRect.x - GetScreenScale(5);
                    mAccomplishAlarm.mRect.y = mAccomplishBtn.mRect.y - GetScreenScale(5);
                    mAccomplishAlarm.SetText(nCnt.ToString());
                    mChildren.Add(mAccomplishAlarm);
                }
            }
            else
            {
                if (mAccomplishAlarm != null)
                    mAccomplishAlarm.Show(false);
            }
        }

        /// <summary>
        /// Disables every child that is an MWinImageBtn. Nothing in this class enables them again.
        /// </summary>
        public void DisableAll()
        {
            foreach (MWindow w in mChildren)
            {
                if (w is MWinImageBtn)
                {
                    MWinImageBtn iBtn = (MWinImageBtn)w;
                    iBtn.Enable(false);
                }
            }
        }

        /// <summary>
        /// Each layout name binds one button field; unknown names go to the base factory.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btn_boss_invite")
            {
                mBossInviteBtn = new MWinImageBtn();
                return mBossInviteBtn;
            }
            if (winName == "btn_cash_shop")
            {
                mShopBtn = new MWinImageBtn();
                return mShopBtn;
            }
            if (winName == "btn_back")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            if (winName == "btn_action")
            {
                mActionBtn = new MWinImageBtn();
                return mActionBtn;
            }
            if (winName == "btn_quest")
            {
                mQuestBtn = new MWinImageBtn();
                return mQuestBtn;
            }
            if (winName == "btn_formation")
            {
                mFormationBtn = new MWinImageBtn();
                return mFormationBtn;
            }
            if (winName == "btn_pk")
            {
                mPKBtn = new MWinImageBtn();
                return mPKBtn;
            }
            if (winName == "btn_famous")
            {
                mFamousBtn = new MWinImageBtn();
                return mFamousBtn;
            }
            if (winName == "btn_mail")
            {
                mMailBtn = new MWinImageBtn();
                return mMailBtn;
            }
            if (winName == "btn_friend")
            {
                mFriendBtn = new MWinImageBtn();
                return mFriendBtn;
            }
            if (winName == "btn_bag")
            {
                mBagBtn = new MWinImageBtn();
                return mBagBtn;
            }
            if (winName == "btn_accomplish")
            {
                mAccomplishBtn = new MWinImageBtn();
                return mAccomplishBtn;
            }
            if (winName == "btn_setting")
            {
                mSettingBtn = new MWinImageBtn();
                return mSettingBtn;
            }
            return base.CreateImage(winName);
        }

    }
}
