/*
 * Right-edge column of buttons for the team screen: quest, arena, auto, detail and back.
 * UpdateStatus reads the current edit mode from the exchange context and disables the button of
 * the formation already being edited, so only the other formation can be picked. GetArenaBtn,
 * GetAutoBtn and GetConfirmBtn expose buttons to code outside the panel.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgTeamOperateFunc : HorizontalMovablePanel
    {
        MWinImageBtn mbtnQuest = null;
        MWinImageBtn mbtnArena = null;
        MWinImageBtn mbtnAuto = null;
        MWinImageBtn mbtnDetail = null;
        MWinImageBtn mbtnBack = null;

        public DlgTeamOperateFunc(float VerticalMargin)
        {
            Load("WindowLayouts/TeamOperateFunc");

            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20f);
            mHidePosX = Screen.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        // the formation being edited (quest or arena) has its button switched off
        public void UpdateStatus()
        {
            ECardExchangeMode mode = MSceneData.Instance.mCardOpExchangeContext.EditMode;
            // Any mode other than quest or PK leaves both buttons enabled.
            mbtnQuest.Enable(mode != ECardExchangeMode.ECardExchange_Quest);
            mbtnArena.Enable(mode != ECardExchangeMode.ECardExchange_PK);
        }

        public MWindow GetArenaBtn()
        {
            return mbtnArena;
        }

        public MWindow GetAutoBtn()
        {
            return mbtnAuto;
        }

        // leaving the team screen saves the edited formation
        public MWindow GetConfirmBtn()
        {
            return mbtnBack;
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnQuest")
            {
                mbtnQuest = new MWinImageBtn();
                return mbtnQuest;
            }
            else if (winName == "btnArena")
            {
                mbtnArena = new MWinImageBtn();
                return mbtnArena;
            }
            else if (winName == "btnAuto")
            {
                mbtnAuto = new MWinImageBtn();
                return mbtnAuto;
            }
            else if (winName == "btnDetail")
            {
                mbtnDetail = new MWinImageBtn();
                return mbtnDetail;
            }
            else if (winName == "btnBack")
            {
                mbtnBack = new MWinImageBtn();
                return mbtnBack;
            }
            return base.CreateImage(winName);
        }
    }
}
