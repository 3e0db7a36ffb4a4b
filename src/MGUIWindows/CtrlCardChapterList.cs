/*
 * Vertical group that stacks chapter rows and applies one alpha to all of them for fades.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    // card chapter item list
    public class CtrlCardChapterList : MWinGroup
    {
        public CtrlCardChapterList()
        {

        }

        public void AddChapter(MWindow questWin)
        {
            // Each child goes 3 scaled units below the current bottom. For example, height 100 and
            // a 40-high row put the row at y 103 and grow the height to 143, while the width grows
            // to that of the widest child.
            questWin.mRect.y = mRect.height + GetScreenScale(3);
            if (questWin.mRect.width > mRect.width)
            {
                mRect.width = questWin.mRect.width;
            }
            mRect.height += questWin.mRect.height + GetScreenScale(3);
            mChildren.Add(questWin);
        }

        public void SetAlpha(float a)
        {
            foreach (MWindow win in mChildren)
            {
                // Only chapter rows take the alpha; any other child is left unchanged.
                if (win is CtrlCardChapterItem)
                {
                    CtrlCardChapterItem i = (CtrlCardChapterItem)win;
                    i.SetAlpha(a);
                }
                
            }
        }
    }
}
