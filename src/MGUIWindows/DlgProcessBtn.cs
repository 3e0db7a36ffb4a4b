using System;
using System.Collections.Generic;
using System.Linq;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    /// <summary>
    /// An image button that can capture taps across the whole screen except over listed windows. It
    /// notifies an optional listener on press and release before the normal button handling runs.
    /// </summary>
    public class CtrlProcessBtn : MWinImageBtn
    {
        public IProcessBtnPress mPressCallback = null;
        public List<MWindow> mListInputExceptions = new List<MWindow>();
        /// <summary>
        /// When true, Contains ignores the button's own rectangle. It accepts every position except
        /// those inside the exception windows.
        /// </summary>
        public bool mbFullScreen = true;

        public CtrlProcessBtn()
            : base()
        {
        }

        public override void OnMousePressed()
        {
            if (mPressCallback != null)
                mPressCallback.OnProcessBtnPressed();

            base.OnMousePressed();
        }

        public override void OnMouseReleased()
        {
            if (mPressCallback != null)
                mPressCallback.OnProcessBtnReleased();

            base.OnMouseReleased();
        }

        /// <summary>
        /// In full-screen mode with an empty exception list, every position counts as inside. A tap
        /// over a listed window returns false, so that window handles the tap instead.
        /// </summary>
        public override bool Contains(Vector2 screenPos)
        {
            if (mbFullScreen)
            {
                foreach (MWindow win in mListInputExceptions)
                {
                    if (win.Contains(screenPos))
                        return false;
                }
                return true;
            }
            else
                return base.Contains(screenPos);
        }
    }

    /// <summary>
    /// A column of process buttons pinned to the right edge below a top margin and stretching to
    /// the bottom of the screen. Each Set method is a mode: it shows or hides the back, auto,
    /// re-attack and friend-call buttons and stacks them from the top in gaps of 12 scaled units.
    /// It also reconfigures the main process button's image, vertical slot, press listener,
    /// full-screen capture and exception list, then reapplies the screen position. The back and
    /// auto buttons are added as exceptions whenever the process button captures the full screen,
    /// so they stay tappable.
    /// </summary>
    public class DlgProcessBtnList : MWindowGame
    {
        public MWinImageBtn mBackBtn;
        /// <summary>
        /// These buttons are assigned only by CreateImage during Load. The constructor and every
        /// mode method use them, so the layout must define all of them.
        /// </summary>
        MWinImageBtn mAutoBtn;
        MWinImageBtn mReAttackBtn;
        MWinImageBtn mCallFriendBtn;
        MWinImageBtn mCallAllFriendBtn;

        public CtrlProcessBtn mProcessBtn;

        public DlgProcessBtnList(float fVerticalMargin)
            : base()
        {
            Load("WindowLayouts/ProcessBtn");

            // For example, on a screen 800 tall with a margin of 100, the column starts at y 100
            // and is 700 tall, with its right edge on the screen's edge.
            mRect.x = Screen.width - mRect.width;
            mRect.y = fVerticalMargin;
            mRect.height = Screen.height - fVerticalMargin;
            // Called after the rectangle is sized, because the process button's bottom slot is
            // computed from this height.
            SetDefault(false, true);
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        public float Width
        {
            get
            {
                return mRect.width;
            }
        }

        /// <summary>
        /// The default forward mode. bFullScreen decides whether the process button captures taps
        /// over the whole screen, and bAuto adds an auto-walk toggle above it.
        /// </summary>
        public void SetDefault(bool bAuto, bool bFullScreen)
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);

            // This is the bottom slot. For example, a column 700 tall holding an 80-tall button
            // puts it at 700 - 12 - 80 = 608 at a scale of 1.
            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_forward");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = bFullScreen;
            mProcessBtn.mListInputExceptions.Clear();
            if (bFullScreen)
                mProcessBtn.mListInputExceptions.Add(mBackBtn);
            mProcessBtn.Show(true);

            if (bAuto)
            {
                // The spacing uses the process button's height, not the auto button's own. For
                // example, 608 - 12 - 80 = 516.
                mAutoBtn.mRect.y = mProcessBtn.mRect.y - GetScreenScale(12) - mProcessBtn.mRect.height;
                // The image shows the action the tap would take: stop when auto-walk is on, start
                // when it is off.
                if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_TalkWalk))
                    mAutoBtn.InitImage("GUI_MainMenu", "process_txt_stopauto");
                else
                    mAutoBtn.InitImage("GUI_MainMenu", "process_txt_autowalk");
                mAutoBtn.Show(true);
                // The auto button is made an exception only in full-screen mode. Otherwise the
                // process button is tested against its own rectangle anyway.
                if (bFullScreen)
                    mProcessBtn.mListInputExceptions.Add(mAutoBtn);
            }

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Forward mode with the back button hidden. The back button is still listed as an
        /// exception, and its slot is reset.
        /// </summary>
        public void SetOnlyForward()
        {
            mbShow = true;

            mBackBtn.Show(false);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);

            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_forward");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = true;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.mListInputExceptions.Add(mBackBtn);
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Turns the process button into a hold-to-speed-up control. Press and release go to the
        /// given listener, and taps are captured over the whole screen with no exceptions.
        /// </summary>
        public void SetFast(IProcessBtnPress callback)
        {
            mBackBtn.Show(false);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);

            // Positioned just below the back button's stored slot even though the back button is
            // hidden in this mode. This method also leaves mbShow unchanged.
            mProcessBtn.mRect.y = mBackBtn.mRect.y + mBackBtn.mRect.height + GetScreenScale(12);
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_fast");
            mProcessBtn.mPressCallback = callback;
            mProcessBtn.mbFullScreen = true;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }


        public void SetConfirm()
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);
            
            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_ok");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = true;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.mListInputExceptions.Add(mBackBtn);
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Like SetOnlyForward, but the button is blanked instead of given a caption image.
        /// </summary>
        public void SetOnlyConfirm()
        {
            mbShow = true;
            
            mBackBtn.Show(false);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);

            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.SetBlank();
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = true;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.mListInputExceptions.Add(mBackBtn);
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        public void SetNext()
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);

            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_next");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = true;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.mListInputExceptions.Add(mBackBtn);
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Waiting mode. It lays out like SetDefault with full-screen capture always on, so the
        /// auto button, when shown, is always made an exception.
        /// </summary>
        public void SetWait(bool bAuto)
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);
            
            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_wait");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = true;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.mListInputExceptions.Add(mBackBtn);
            mProcessBtn.Show(true);

            if (bAuto)
            {
                mAutoBtn.mRect.y = mProcessBtn.mRect.y - GetScreenScale(12) - mProcessBtn.mRect.height;
                if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_TalkWalk))
                    mAutoBtn.InitImage("GUI_MainMenu", "process_txt_stopauto");
                else
                    mAutoBtn.InitImage("GUI_MainMenu", "process_txt_autowalk");
                mAutoBtn.Show(true);
                mProcessBtn.mListInputExceptions.Add(mAutoBtn);
            }

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// The next-quest button sits directly under the back button and is not full screen. Only
        /// its own rectangle takes taps.
        /// </summary>
        public void SetNextQuest()
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);
            
            mProcessBtn.mRect.y = mBackBtn.mRect.y + mBackBtn.mRect.height + GetScreenScale(12);
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_nextquest");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = false;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Boss mode stacks re-attack, call-friend and call-all-friends under the back button, each
        /// 12 scaled units below the one before. The process button sits at the bottom without
        /// full-screen capture, so the stacked buttons take their own taps.
        /// </summary>
        public void SetBossHelpCall( )
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);
            mAutoBtn.Show(false);

            mReAttackBtn.mRect.y = mBackBtn.mRect.y + mBackBtn.mRect.height + GetScreenScale(12);
            mReAttackBtn.Show(true);

            mCallFriendBtn.mRect.y = mReAttackBtn.mRect.y + mReAttackBtn.mRect.height + GetScreenScale(12);
            mCallFriendBtn.Show(true);

            mCallAllFriendBtn.mRect.y = mCallFriendBtn.mRect.y + mCallFriendBtn.mRect.height + GetScreenScale(12);
            mCallAllFriendBtn.Show(true);

            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_forward");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = false;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Hides only the auto and process buttons. Other buttons, mbShow and the screen position
        /// are left as they were.
        /// </summary>
        public void SetNonForward()
        {
            mAutoBtn.Show(false);
            mProcessBtn.Show(false);
        }

        /// <summary>
        /// Like SetBossHelpCall, but only re-attack is shown under the back button.
        /// </summary>
        public void SetBossNoInvite()
        {
            mbShow = true;

            mBackBtn.Show(true);
            mBackBtn.mRect.y = GetScreenScale(12);

            mReAttackBtn.mRect.y = mBackBtn.mRect.y + mBackBtn.mRect.height + GetScreenScale(12);
            mReAttackBtn.Show(true);

            mAutoBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);

            mProcessBtn.mRect.y = mRect.height - GetScreenScale(12) - mProcessBtn.mRect.height;
            mProcessBtn.InitImage("GUI_MainMenu", "process_txt_forward");
            mProcessBtn.mPressCallback = null;
            mProcessBtn.mbFullScreen = false;
            mProcessBtn.mListInputExceptions.Clear();
            mProcessBtn.Show(true);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Only the back button remains. The process button is hidden and its full-screen capture
        /// cleared, and the back button keeps whatever slot it last had.
        /// </summary>
        public void SetOnlyBack()
        {
            mbShow = true;
            
            mBackBtn.Show(true);
            mAutoBtn.Show(false);
            mReAttackBtn.Show(false);
            mCallFriendBtn.Show(false);
            mCallAllFriendBtn.Show(false);
            mProcessBtn.Show(false);
            mProcessBtn.mbFullScreen = false;
            mProcessBtn.mListInputExceptions.Clear();

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ProcessBackBtn")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            else if (winName == "ReAttack")
            {
                mReAttackBtn = new MWinImageBtn();
                return mReAttackBtn;
            }
            else if (winName == "CallFriend")
            {
                mCallFriendBtn = new MWinImageBtn();
                return mCallFriendBtn;
            }
            else if (winName == "CallAllFriend")
            {
                mCallAllFriendBtn = new MWinImageBtn();
                return mCallAllFriendBtn;
            }
            else if (winName == "AutoBtn")
            {
                mAutoBtn = new MWinImageBtn();
                return mAutoBtn;
            }
            else if (winName == "ProcessBtn")
            {
                mProcessBtn = new CtrlProcessBtn();
                return mProcessBtn;
            }

            return base.CreateImage(winName);
        }
    }
}
