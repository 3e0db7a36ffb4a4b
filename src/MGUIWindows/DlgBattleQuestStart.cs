/*
 * Shows a quest-start panel centred horizontally and, vertically, within the screen height minus
 * the given margin. CreateLabel keeps the two labels named in the layout, so SetContent can write
 * the dungeon and chapter names into them.
 */
using UnityEngine;
using MGUIElements;
using NetMessages;

namespace MGUIWindows
{
    public class DlgBattleQuestStart : HorizontalMovablePanel
    {
        MWinLabel mtxtMapDungeonName;
        MWinLabel mtxtChapterName;

        public DlgBattleQuestStart(float VerticalMargin)
        {
            Load("WindowLayouts/BattleQuestStart");
            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = (Screen.height - VerticalMargin - mRect.height) / 2;
            // The hidden position is off screen to the left by the panel's full width, and the
            // constructor places the panel there first.
            mHidePosX = -mRect.width;
            mAnimTime = 0.2f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        public void SetContent(string sMapName, string sDungeonName, string sChapterName)
        {
            mtxtMapDungeonName.SetText(sDungeonName);
            mtxtChapterName.SetText(sChapterName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtMapDungeonName")
            {
                mtxtMapDungeonName = new MWinLabel();
                return mtxtMapDungeonName;
            }
            else if (winName == "txtChapterName")
            {
                mtxtChapterName = new MWinLabel();
                return mtxtChapterName;
            }
            return base.CreateLabel(winName);
        }

    }
}
