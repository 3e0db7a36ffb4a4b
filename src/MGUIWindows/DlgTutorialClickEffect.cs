/*
 * Blinks a tutorial click marker by alternating 0.6 s with nothing drawn and 0.6 s drawn, starting
 * hidden. Width and Height report the loaded layout's size.
 */
using UnityEngine;
using MGUIElements;
namespace MGUIWindows
{
    class DlgTutorialClickEffect : MWindowGame
    {

        float mCurTime = 0;
        float mFlickTime = 0.6f;
        bool mbHide = true;


        public DlgTutorialClickEffect()
        {
            Load("WindowLayouts/TutorialClickEffect");
        }

        public float Width
        {
            get { return mRect.width; }
        }

        public float Height
        {
            get { return mRect.height; }
        }

        public override void OnDraw()
        {

            if (mbHide == true) //暂停0.6s
            {
                mCurTime += UnityEngine.Time.deltaTime;
                if (mCurTime >= mFlickTime)
                {
                    mCurTime = 0;
                    mbHide = false;//继续闪动
                }
                return;
            }
            mCurTime += UnityEngine.Time.deltaTime;
            // The timer resets to zero instead of carrying the overshoot, so each phase lasts at
            // least 0.6 s and may run a frame longer.
            if (mCurTime >= mFlickTime)
            {
                mCurTime = 0;
                mbHide = true;//再次暂停0.6s
            }
            base.OnDraw();
        }
    }
}
