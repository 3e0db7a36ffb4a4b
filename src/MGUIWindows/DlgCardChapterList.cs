/*
 * Scrollable list of the current card dungeon's chapters, with drag, inertia and fade-out. The
 * constructor builds one row per chapter and caps its own height at maxHeight. Mouse moves inside
 * the dialog drag the list and record a velocity, which OnDraw keeps applying with decay once
 * dragging stops. StartFadeOut starts a half-second alpha ramp over the rows in OnDraw, after
 * which FadeOut reports true.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardChapterList : MWindowGame
    {
        private float mChapterListVel;
        private CtrlCardChapterList mChapterList;
        private EChapterListStatus mCurStatus;
        private float mfFadeTime;

        public enum EChapterListStatus
        {
            EChapterList_Normal = 0,
            EChapterList_Fading = 1,
            EChapterList_FadeOut = 2,
        }

        public DlgCardChapterList(float maxHeight)
        {
            Load("WindowLayouts/CardChapterList");

            foreach (var C in MSceneData.Instance.mCurrentCardDungeon.ChapterList)
            {
                // A progress of 1 or more marks the chapter as taken.
                bool bTaken = C.fProgress >= 1.0f ? true : false;
                CtrlCardChapterItem Citem = new CtrlCardChapterItem(C.nChapterId, bTaken);
                Citem.SetName(C.sChapterName);
                Citem.SetGold(C.nCash);
                Citem.SetEnergy(C.nEnergy.ToString());
                float progress = C.fProgress; 
                // Progress above 1 is shown minus one, so 1.25 shows "25%", while exactly 1.0
                // stays "100%".
                if (progress > 1.0f)
                {
                    progress -= 1.0f;
                }
                string text = Mathf.FloorToInt(progress * 100.0f).ToString() + "%";
                Citem.SetProgress(text);
                Citem.SetDropList(C.reward.Cards, C.ItemStatus);
                mChapterList.AddChapter(Citem);
            }
            // The dialog is capped at maxHeight, and taller content is reached by scrolling.
            if(mChapterList.mRect.height > maxHeight)
            {
                mRect.height = maxHeight;
            }
            else
            {
                mRect.height = mChapterList.mRect.height;
            }
        }

        public float Width
        {
            get
            {
                return mRect.width;
            }
        }

        public float Height
        {
            get
            {
                // Returns the smaller of the content height and the dialog height.
                if (mChapterList.mRect.height < mRect.height)
                {
                    return mChapterList.mRect.height;
                }
                return mRect.height;
            }
        }
        public bool FadeOut
        {
            get { return mCurStatus == EChapterListStatus.EChapterList_FadeOut; }
        }

        private void MoveChapterList(float deltaY)
        {
            // The list's y is clamped between 0 (top aligned) and the dialog height minus the list
            // height (bottom aligned); a 300-high dialog with a 500-high list allows y from -200
            // to 0. When the list is shorter, the lower bound is above 0 and Min forces y to 0.
            float ypos = Mathf.Min(Mathf.Max(mChapterList.mRect.y + deltaY, mRect.height - mChapterList.mRect.height), 0.0f);
            if (ypos != mChapterList.mRect.y)
            {
                // Children's screen positions are recomputed only when the offset actually
                // changes.
                mChapterList.mRect.y = ypos;
                mChapterList.SetScreenPos(mScreenPos);
            }
        }

        public override bool OnMouseMove(Vector2 delta)
        {
            Vector3 mousepos = new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0.0f);
            if (Contains(mousepos))
            {
                MoveChapterList(delta.y);
                // The velocity is in pixels per second, from this frame's drag.
                mChapterListVel = delta.y / Time.deltaTime;
            }         
            return true;
        }

        public override void OnDraw()
        {
            // When not dragging, speeds above 60 px/s keep the list scrolling and lose 10% per
            // frame: 100 becomes 90, 81, 72.9, 65.6, then 59.05, which snaps to 0.
            if (mbMouseMove == false && Mathf.Abs(mChapterListVel) > 60)
            {
                float ychange = mChapterListVel * Time.deltaTime;
                MoveChapterList(ychange);

                mChapterListVel *= 0.9f;
                if (Mathf.Abs(mChapterListVel) < 60.0f)
                {
                    mChapterListVel = 0.0f;
                }
            }
            if (mCurStatus == EChapterListStatus.EChapterList_Fading)
            {
                if (mfFadeTime > 0.0f)
                {
                    mfFadeTime -= Time.deltaTime;
                    // The ratio is the remaining time over 0.5 s, so alpha falls linearly from 1
                    // toward 0.
                    float ratio = mfFadeTime / 0.5f;
                    mChapterList.SetAlpha( ratio );
                }
                else
                {
                    mfFadeTime = 0.0f;
                    mCurStatus = EChapterListStatus.EChapterList_FadeOut;
                }
            }
            else if (mCurStatus == EChapterListStatus.EChapterList_FadeOut)
            {
                // Once faded out, the alpha is held at 0 every frame.
                mChapterList.SetAlpha(0.0f);
            }
            base.OnDraw();
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "ChapterList")
            {
                mChapterList = new CtrlCardChapterList();
                return mChapterList;
            }
            return base.CreateGroup(winName);
        }

        public void StartFadeOut()
        {
            // Setting the time and the status restarts the fade even if one is already running.
            mfFadeTime = 0.5f;
            mCurStatus = EChapterListStatus.EChapterList_Fading;
        }
    }
}
