/*
 * Centred popup of actions for one slot of the formation being edited: change or add, upgrade, and
 * remove. Each button carries the slot index so its click can name the slot. Whether the slot
 * holds a card, meaning its serial from the exchange context is above 0, decides whether upgrade
 * and remove are enabled and whether the first button reads Change or Add. Contains returns true
 * for every point, so any press reaches OnClick.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgOperateTeamCardEdit : MWindowGame
    {
        public CtrlOperateTeamCardOpBtn mBtnChangeBtn = null;
        public CtrlOperateTeamCardOpBtn mBtnUpgradeBtn = null;
        public CtrlOperateTeamCardOpBtn mBtnCardRemoveBtn = null;

        public DlgOperateTeamCardEdit(int formationIdx)
        {
            Load("WindowLayouts/OperateTeamCardEdit");

            // These fields are set by CreateImage during Load, so the layout must define all three
            // names.
            mBtnChangeBtn.mFormationIdx = formationIdx;
            mBtnUpgradeBtn.mFormationIdx = formationIdx;
            mBtnCardRemoveBtn.mFormationIdx = formationIdx;

            if (MSceneData.Instance.mCardOpExchangeContext.GetEditCardSrl(formationIdx) > 0L)
            {
                mBtnCardRemoveBtn.Enable(true);
                mBtnUpgradeBtn.Enable(true);
                mBtnChangeBtn.InitImage("GUI_MainMenu04", "btn_formation_change");
                mBtnChangeBtn.SetText("Change");
            }
            else
            {
                mBtnCardRemoveBtn.Enable(false);
                mBtnUpgradeBtn.Enable(false);
                mBtnChangeBtn.InitImage("GUI_MainMenu04", "btn_formation_add");
                mBtnChangeBtn.SetText("Add");
            }

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0f));
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ChangeBtn")
            {
                mBtnChangeBtn = new CtrlOperateTeamCardOpBtn();
                return mBtnChangeBtn;
            }
            else if (winName == "UpgradeBtn")
            {
                mBtnUpgradeBtn = new CtrlOperateTeamCardOpBtn();
                return mBtnUpgradeBtn;
            }
            else if (winName == "CardRemoveBtn")
            {
                mBtnCardRemoveBtn = new CtrlOperateTeamCardOpBtn();
                return mBtnCardRemoveBtn;
            }
            return base.CreateImage(winName);
        }

        /// <summary>
        /// Claims every point, so presses outside the popup also land here and are reported as the
        /// popup's own name with 0.
        /// </summary>
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0L);
            }
        }
    }
}
