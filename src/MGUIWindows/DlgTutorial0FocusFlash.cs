/*
 * Plays a tutorial focus animation as a sequence of steps driven by OnDraw. First a full-width
 * strip grows from a thin band to its full height around the screen's middle, and an icon slides
 * in from the right. Then either the talk text fades out, or the whole dialog fades out. After
 * that nothing is drawn. mCurAnimTime counts down each frame, and each step reloads it when it
 * runs out. SetTalkText must be called before the icon stops, because the choice between text and
 * fade-out is made at that moment. Callers poll IsDone to learn when the sequence has ended.
 */
using System;
using UnityEngine;
using MGUIElements;
namespace MGUIWindows
{
    class DlgTutorial0FocusFlash : MWindowGame
    {
        MWinImage   mFocusIcon;
        MWinLabel   mtxtTalk;

        float mCurAnimTime = 0f;
        /// <summary>
        /// Starting strip height, not scaled, unlike the scaled end height below it.
        /// </summary>
        float mBgBeginHight = 3.0f;
        float mBgEndHight { get { return GetScreenScale(61); } }
        float mFocusIconFixedx { get { return GetScreenScale(200); } }
        EAnimState mCurAnimState = EAnimState.EAnimState_BgAnim;
        string msTalkTxt = String.Empty;



        public DlgTutorial0FocusFlash()
        {
            Load("WindowLayouts/Tutorial0FocusFlash");
            mRect.width = Screen.width;
            mRect.height = mBgBeginHight;
            mFocusIcon.mRect.x = Screen.width;
            mtxtTalk.Show(false);
            SetScreenPos(new Vector3(0, (Screen.height - mBgBeginHight)/ 2, 0));
            // One second for the strip to grow; the growth formula in OnDraw relies on this
            // starting at 1.
            mCurAnimTime = 1.0f;
        }

        public void SetTalkText(string sTalkTxt)
        {
            msTalkTxt = sTalkTxt;
            mtxtTalk.SetText(msTalkTxt);
        }

        public bool IsDone()
        {
            if (mCurAnimState == EAnimState.EAnimState_Done)
                return true;
            return false;
        }

        public override void OnDraw()
        {
            Color beforColor = GUI.color;
            // Time drops before the state is checked, so every frame, the first included, advances
            // the current step.
            mCurAnimTime -= Time.deltaTime;
            if (mCurAnimState == EAnimState.EAnimState_BgAnim)
            {
                if (mCurAnimTime > 0)
                {
                    // Grows linearly over one second. For example, with 0.25 s left the height is
                    // 3 plus three quarters of the way to the scaled end height. Re-centring each
                    // frame keeps the strip vertically centred as it grows.
                    mRect.height = mBgBeginHight + (mBgEndHight -mBgBeginHight)*(1-mCurAnimTime);
                    SetScreenPos(new Vector3(0, (Screen.height - mRect.height) / 2, 0)); 
                }
                else
                {
                    mRect.height = mBgEndHight;
                    SetScreenPos(new Vector3(0, (Screen.height - mRect.height) / 2, 0));
                    mCurAnimTime = 0.66f; ;
                    mCurAnimState = EAnimState.EAnimState_ShowIcon;
                }
            }
            else if( mCurAnimState == EAnimState.EAnimState_ShowIcon)
            {
                if (mCurAnimTime > 0)
                {
                    // Slides from the right screen edge to the fixed x over 0.66 s; with 0.33 s
                    // left the icon is halfway there.
                    mFocusIcon.mRect.x = mFocusIconFixedx + (Screen.width - mFocusIconFixedx) * mCurAnimTime / 0.66f;
                }
                else
                {
                    mFocusIcon.mRect.x = mFocusIconFixedx;
                    if (msTalkTxt != String.Empty)
                    {
                        mCurAnimTime = 2.5f;
                        mCurAnimState = EAnimState.EAnimState_ShowText;
                        mtxtTalk.Show(true);
                        // The text starts 10 pixels right of the icon's settled right edge, at
                        // full opacity, and then fades out over 2.5 s.
                        mtxtTalk.mRect.x = mFocusIcon.mRect.x + mFocusIcon.mRect.width + 10;
                        mtxtTalk.SetTextAlpha(1.0f);
                    }
                    else
                    {
                        mCurAnimTime = 1.5f;
                        mCurAnimState = EAnimState.EAnimState_FadeOut;
                    }        
                }
            }
            else if (mCurAnimState == EAnimState.EAnimState_ShowText)
            {
                if (mCurAnimTime > 0)
                {
                    mtxtTalk.SetTextAlpha(mCurAnimTime / 2.5f);
                }
                else
                {
                    mCurAnimTime = 0;
                    mFocusIcon.SetImgAlpha(0);
                    mtxtTalk.SetTextAlpha(0);
                    // Alpha zero makes this frame's base draw invisible. From the next frame on,
                    // the Done branch returns before anything is drawn.
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0);
                    mCurAnimState = EAnimState.EAnimState_Done;
                }
            }
            else if (mCurAnimState == EAnimState.EAnimState_FadeOut)
            {
                // The fade-out lasts 1.5 s, but nothing changes for the first second. Alpha ramps
                // from 1 to 0 only over the last 0.5 s; for example, 0.25 s left gives alpha 0.5.
                if (mCurAnimTime <= 0)
                {
                    mCurAnimTime = 0;
                    mFocusIcon.SetImgAlpha(0);
                    mtxtTalk.SetTextAlpha(0);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0);
                    mCurAnimState = EAnimState.EAnimState_Done;
                }
                else if (mCurAnimTime <= 0.5f)
                {
                    mFocusIcon.SetImgAlpha(mCurAnimTime/0.5f);
                    mtxtTalk.SetTextAlpha(mCurAnimTime/0.5f);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, mCurAnimTime/0.5f);
                }
            }
            else if (mCurAnimState == EAnimState.EAnimState_Done)
            { 
                return;
            }
            base.OnDraw();
            // Restores the GUI colour saved at the start, so the fades do not carry into later GUI
            // drawing.
            GUI.color = beforColor;
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtTalk")
            {
                mtxtTalk = new MWinLabel();
                return mtxtTalk;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "imgFocusIcon")
            {
                mFocusIcon = new MWinImage();
                return mFocusIcon;
            }
            return base.CreateImage(winName);
        }

        public enum EAnimState
        {
            EAnimState_BgAnim = 0,
            EAnimState_ShowIcon,
            EAnimState_ShowText,
            EAnimState_FadeOut,
            EAnimState_Done,
        }
    }
}
