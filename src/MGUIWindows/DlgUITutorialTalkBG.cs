/*
 * Draws the tutorial dialogue backdrop: a full-screen window with a content strip along the bottom
 * and a speaker portrait in each lower corner. ShowLeft and ShowRight load a portrait image and
 * show it. They also tint the speaker white and the other portrait grey, and record who is
 * speaking. OnDrawChildren replaces normal child drawing and uses that state to order the three
 * images, so the speaker overlaps the strip while the listener sits behind it.
 */
using UnityEngine;
using MGUIElements;
namespace MGUIWindows
{
    public class DlgUITutorialTalkBG : MWindowGame
    {
        public enum ETalkState
        {
            ETalkState_NA = 0,
            ETalkState_Left,
            ETalkState_Right,
        }

        MWinImage mTalkCardLeft;
        MWinImage mTalkCardRight;
        MWinImage mTalkContentBg;

        /// <summary>
        /// Starts with no speaker, so only the content strip is drawn until ShowLeft or ShowRight
        /// is called.
        /// </summary>
        ETalkState mCurState = ETalkState.ETalkState_NA;

        public DlgUITutorialTalkBG()
        {
            Load("WindowLayouts/UITutorialTalkBG");
            mRect.width = Screen.width;
            mRect.height = Screen.height;

            // The left portrait sits 30 scaled units from the left edge and the right one 30 in
            // from the right edge. Both start hidden, and only ShowLeft or ShowRight makes them
            // visible.
            mTalkCardLeft.mRect.x = GetScreenScale(30);
            mTalkCardLeft.mRect.y = Screen.height - mTalkCardLeft.mRect.height;
            mTalkCardLeft.Show(false);

            mTalkCardRight.mRect.x = Screen.width - mTalkCardRight.mRect.width - GetScreenScale(30);
            mTalkCardRight.mRect.y = Screen.height - mTalkCardLeft.mRect.height;
            mTalkCardRight.Show(false);

            mTalkContentBg.mRect.width = Screen.width;
            mTalkContentBg.mRect.y = Screen.height - mTalkContentBg.mRect.height;
            SetScreenPos(Vector3.zero);
        }

        public float GetTalkContentBgHeight()
        {
            return mTalkContentBg.mRect.height;
        }

        public void ShowLeft(string sGroup, string sElement)
        {
            mTalkCardLeft.InitImage(sGroup, sElement);
            mTalkCardLeft.Show(true);
            mTalkCardLeft.SetImageColor(Color.white);
            mTalkCardRight.SetImageColor(Color.gray);

            mCurState = ETalkState.ETalkState_Left;
        }

        public void ShowRight(string sGroup, string sElement)
        {
            mTalkCardRight.InitImage(sGroup, sElement);
            mTalkCardRight.Show(true);
            mTalkCardRight.SetImageColor(Color.white);
            mTalkCardLeft.SetImageColor(Color.gray);
            mCurState = ETalkState.ETalkState_Right;
        }

        public void ShowNA()
        {
            // Leaves the portrait images and colours as they are; they are simply not drawn in
            // this state.
            mCurState = ETalkState.ETalkState_NA;
        }

        protected override void OnDrawChildren()
        {
            // Only the three named images are drawn here, and none at all while the window is
            // hidden. Any other child from the layout is not drawn by this override.
            if (!mbShow)
            {
                return;
            }

            if (mCurState == ETalkState.ETalkState_NA)
            {
                mTalkContentBg.OnDraw();
            }
            else if(mCurState == ETalkState.ETalkState_Left)
            {
                mTalkCardRight.OnDraw();
                mTalkContentBg.OnDraw();
                mTalkCardLeft.OnDraw();
            }
            else if (mCurState == ETalkState.ETalkState_Right)
            {
                mTalkCardLeft.OnDraw();
                mTalkContentBg.OnDraw();
                mTalkCardRight.OnDraw();
            }
        }


        public override MWindow CreateImage(string winName)
        {
            if (winName == "TalkCardLeft")
            {
                mTalkCardLeft = new MWinImageBtn();
                return mTalkCardLeft;
            }
            else if(winName == "TalkCardRight")
            {
                mTalkCardRight = new MWinImageBtn();
                return mTalkCardRight;
            }
            if (winName == "TalkContentBg")
            {
                mTalkContentBg = new MWinImageBtn();
                return mTalkContentBg;
            }
            
            return base.CreateImage(winName);
        }
    }
}
