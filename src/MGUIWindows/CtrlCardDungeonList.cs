/*
 * Vertical group that stacks dungeon rows 3 scaled units apart, widens to fit the widest row, and
 * finds a row's screen position by dungeon id.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    // card dungeon item list
    public class CtrlCardDungeonList : MWinGroup
    {
        public CtrlCardDungeonList()
        {
            
        }

        public void AddDungeon(MWindow questWin)
        {
            questWin.mRect.y = mRect.height + GetScreenScale(3);
            if (questWin.mRect.width > mRect.width)
            {
                mRect.width = questWin.mRect.width;
            }
            mRect.height += questWin.mRect.height + GetScreenScale(3);
            mChildren.Add(questWin);
        }

        public Vector3 GetDungeonScreenPos(uint dungeonId)
        {
            foreach (MWindow win in mChildren)
            {
                // Every child is cast to CtrlCardDungeonItem, so only such rows may be added; an
                // id that matches no row returns Vector3.zero.
                CtrlCardDungeonItem Item = (CtrlCardDungeonItem)win;
                if (Item.DungeonID == dungeonId)
                {
                    return Item.ScreenPos;
                }
            }
            return Vector3.zero;
        }
    }
}
