/*
 * Shows the season's rivals in a vertical scroll panel. Each row has the rival's leader card,
 * name, overall and rank, plus either a fight button or a win or lose mark. The dialog reuses the
 * shared list container and adds a grow-in animation. EnlargeAnim collapses the height to zero,
 * OnDraw grows it each frame by elapsed time, and Enlarge sets it to the full height recorded
 * after the layout loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGameDefines;
using CSNetBase;

namespace MGUIWindows
{
    public class CtrlBattleSeasonRivalItem : MWindowGameCtrl
    {
        MWinLabel mTxtRivalName;
        MSmallTeamStatusLabel mTxtOverall;
        MSmallTeamStatusLabel mTxtRank;
        MWinImage mImgBattleStatus;
        public CtrlBagItemOpenBtn mBtnStartFight;

        public CtrlBattleSeasonRivalItem()
        {
            Load("WindowLayouts/BattleSeasonRivalItem");
        }

        public void SetData(BattleRival rival)
        {
            // The leader card thumbnail is added as an extra child, 10 scaled units from the
            // top-left, only when its card id is in the database.
            CardBase basedata = MLDB.Instance.GetCardBase(rival.nLeaderCardID);
            if (basedata != null)
            {
                CtrlCardSmall smallCtrl = new CtrlCardSmall();
                smallCtrl.ResetBaseData(basedata);
                smallCtrl.mRect.x = GetScreenScale(10f);
                smallCtrl.mRect.y = GetScreenScale(10f);
                mChildren.Add(smallCtrl);
            }

            mTxtRivalName.SetText(rival.sName != null ? rival.sName : string.Empty);
            mTxtOverall.SetText(rival.nOverall.ToString());
            mTxtRank.SetText(rival.nSeasonRank.ToString());

            // each rival is fought once: 1 won, 2 lost
            mBtnStartFight.mnItemId = rival.nASN;
            // Status 0 shows the fight button, which carries the rival's nASN in mnItemId, and
            // hides the mark. Status 1 or 2 hides the button and shows the matching image.
            mBtnStartFight.Show(rival.nBattleStatus == 0);
            if (rival.nBattleStatus == 1)
            {
                mImgBattleStatus.InitImage("GUI_CardBattle", "txt_win");
            }
            else if (rival.nBattleStatus == 2)
            {
                mImgBattleStatus.InitImage("GUI_CardBattle", "txt_lose");
            }
            // A non-zero status other than 1 or 2 also hides the button and shows the mark, but
            // without setting its image.
            mImgBattleStatus.Show(rival.nBattleStatus != 0);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtRivalName")
            {
                mTxtRivalName = new MWinLabel();
                return mTxtRivalName;
            }
            else if (winName == "txtOverall")
            {
                mTxtOverall = new MSmallTeamStatusLabel();
                return mTxtOverall;
            }
            else if (winName == "txtRank")
            {
                mTxtRank = new MSmallTeamStatusLabel();
                return mTxtRank;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "imgBattleStatus")
            {
                mImgBattleStatus = new MWinImage();
                return mImgBattleStatus;
            }
            else if (winName == "btnSeasonStartFight")
            {
                mBtnStartFight = new CtrlBagItemOpenBtn();
                return mBtnStartFight;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgBattleSeasonRivalList : MWindowGame
    {
        CtrlBattleSeasonListContainer mRivalListContainer;

        /// <summary>
        /// Full layout height, captured right after Load so the animation can grow back to it.
        /// </summary>
        float mfFullHeight;
        float mfCurAnimTime;
        float mfAnimTime = 0.3f;
        bool mbEnlarging = false;

        public DlgBattleSeasonRivalList(int VerticalMargin)
        {
            Load("WindowLayouts/BattleSeasonRivalList");
            mfFullHeight = mRect.height;
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, VerticalMargin, 0));
        }

        public List<MWindow> Items
        {
            get { return mRivalListContainer.Items; }
        }

        /// <summary>
        /// Rows follow the order of rivals and replace the previous rows.
        /// </summary>
        public void ResetItems(List<BattleRival> rivals)
        {
            List<MWindow> items = new List<MWindow>();
            foreach (BattleRival rival in rivals)
            {
                CtrlBattleSeasonRivalItem item = new CtrlBattleSeasonRivalItem();
                item.SetData(rival);
                items.Add(item);
            }
            mRivalListContainer.SetItems(items);
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Starts the grow animation from zero height. It advances only inside OnDraw, so the
        /// height does not change while the dialog is not drawn.
        /// </summary>
        public void EnlargeAnim()
        {
            mbEnlarging = true;
            mfCurAnimTime = 0.0f;
            mRect.height = 0.0f;
        }

        /// <summary>
        /// Stops any running animation and restores the full height at once.
        /// </summary>
        public void Enlarge()
        {
            mbEnlarging = false;
            mRect.height = mfFullHeight;
        }

        public override void OnDraw()
        {
            if (mbEnlarging)
            {
                // Time.deltaTime adds the seconds since the last frame, so the animation lasts
                // about mfAnimTime seconds whatever the frame rate.
                mfCurAnimTime += Time.deltaTime;
                if (mfCurAnimTime >= mfAnimTime)
                {
                    Enlarge();
                }
                else
                {
                    // Linear growth: with the 0.3 default and a full height of 300, 0.15 seconds
                    // gives a height of 150. Once the elapsed time reaches 0.3, Enlarge sets the
                    // height to exactly 300.
                    mRect.height = mfFullHeight * mfCurAnimTime / mfAnimTime;
                }
            }

            base.OnDraw();
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "RivalListContainer")
            {
                mRivalListContainer = new CtrlBattleSeasonListContainer();
                return mRivalListContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
