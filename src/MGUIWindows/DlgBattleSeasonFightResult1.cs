/*
 * Slides in a full-screen result panel after a season battle, showing win or lose, the perfect
 * count, a chain multiplier and win and loss totals. It has two modes that share SetResult.
 * SetData shows an intermediate result with a remaining count, and SetFinal adds the bonus and
 * earned score. ShowFinal switches which of the two label sets is visible, so each mode hides the
 * other's fields.
 */
using System.Globalization;
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgBattleSeasonFightResult1 : HorizontalMovablePanel
    {
        MWinImage mImgResult;
        MTeamStatusLabel mPerfectCount;
        MWinLabel mCurChain;
        MTeamStatusLabel mWinCount;
        MTeamStatusLabel mLoseCount;
        MTeamStatusLabel mRemainCount;
        MTeamStatusLabel mBonusScore;
        MTeamStatusLabel mEarnScore;
        MWinLabel mTxtRemainTitle;
        MWinLabel mTxtBonusTitle;
        MWinLabel mTxtScoreTitle;

        public DlgBattleSeasonFightResult1(float VerticalMargin)
        {
            Load("WindowLayouts/BattleSeasonFightResult1");
            // The panel is resized to the full screen, docked at 0,0, and hidden just past the
            // right edge. It starts hidden and has an animation time of 0.15.
            mRect.width = Screen.width;
            mRect.height = Screen.height;
            mFixedPosX = 0;
            mFixedPosY = 0;
            mHidePosX = Screen.width;
            mAnimTime = 0.15f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        public void SetData(bool bWon, int nPerfect, float fChain, uint nWin, uint nLose, uint nRemain)
        {
            SetResult(bWon, nPerfect, fChain, nWin, nLose);
            mRemainCount.SetText(nRemain.ToString());
            // Shows the remaining count and hides the bonus and score labels; their texts are
            // hidden but not cleared.
            ShowFinal(false);
        }

        public void SetFinal(bool bWon, int nPerfect, float fChain, uint nWin, uint nLose, uint nConsecutiveBonus, uint nEarnScore)
        {
            SetResult(bWon, nPerfect, fChain, nWin, nLose);
            mBonusScore.SetText(nConsecutiveBonus.ToString());
            mEarnScore.SetText(nEarnScore.ToString());
            // The remaining-count label keeps whatever text it had but is hidden.
            ShowFinal(true);
        }

        protected void SetResult(bool bWon, int nPerfect, float fChain, uint nWin, uint nLose)
        {
            mImgResult.InitImage("GUI_CardBattle", bWon ? "txt_win" : "txt_lose");
            mPerfectCount.SetText(nPerfect.ToString());
            // One decimal with an x prefix, so 1.5 shows as x1.5 and 2 as x2.0. The invariant
            // culture keeps a period as the decimal separator whatever the device locale.
            mCurChain.SetText("x" + fChain.ToString("0.0", CultureInfo.InvariantCulture));
            mWinCount.SetText(nWin.ToString());
            mLoseCount.SetText(nLose.ToString());
        }

        protected void ShowFinal(bool bFinal)
        {
            mTxtRemainTitle.Show(!bFinal);
            mRemainCount.Show(!bFinal);
            mTxtBonusTitle.Show(bFinal);
            mBonusScore.Show(bFinal);
            mTxtScoreTitle.Show(bFinal);
            mEarnScore.Show(bFinal);
        }

        /// <summary>
        /// Each of the ten label names fills one field. SetResult and ShowFinal between them use
        /// every field, so the layout must contain all ten names for SetData or SetFinal to work.
        /// </summary>
        public override MWindow CreateLabel(string winName)
        {
            switch (winName)
            {
                case "PerfectCount":
                    mPerfectCount = new MTeamStatusLabel();
                    return mPerfectCount;
                case "CurChain":
                    mCurChain = new MWinLabel();
                    return mCurChain;
                case "WinCount":
                    mWinCount = new MTeamStatusLabel();
                    return mWinCount;
                case "LoseCount":
                    mLoseCount = new MTeamStatusLabel();
                    return mLoseCount;
                case "RemainCount":
                    mRemainCount = new MTeamStatusLabel();
                    return mRemainCount;
                case "BonusScore":
                    mBonusScore = new MTeamStatusLabel();
                    return mBonusScore;
                case "EarnScore":
                    mEarnScore = new MTeamStatusLabel();
                    return mEarnScore;
                case "txtRemainTitle":
                    mTxtRemainTitle = new MWinLabel();
                    return mTxtRemainTitle;
                case "txtBonusTitle":
                    mTxtBonusTitle = new MWinLabel();
                    return mTxtBonusTitle;
                case "txtScoreTitle":
                    mTxtScoreTitle = new MWinLabel();
                    return mTxtScoreTitle;
                default:
                    return base.CreateLabel(winName);
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ImgResult")
            {
                mImgResult = new MWinImage();
                return mImgResult;
            }
            return base.CreateImage(winName);
        }
    }
}
