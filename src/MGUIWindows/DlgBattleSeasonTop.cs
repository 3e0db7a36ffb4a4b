/*
 * Shows the player's current battle season in a strip loaded from a layout: season name, date
 * range, score, rank and a rating badge. Load builds the widgets, and the CreateLabel and
 * CreateImage overrides store the named ones in fields that SetData later fills from a
 * ClientMatchSeason. The strip is placed at x 0 with its top at the given vertical margin.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgBattleSeasonTop : MWindowGame
    {
        MWinLabel mTxtSeasonName;
        MWinLabel mTxtSeasonTime;
        MTeamStatusLabel mTxtScore;
        MTeamStatusLabel mTxtRank;
        MWinImage mImgRate;

        public DlgBattleSeasonTop(int VerticalMargin)
        {
            Load("WindowLayouts/BattleSeasonTop");
            SetScreenPos(new Vector3(0, VerticalMargin, 0));
        }

        /// <summary>
        /// Height of the loaded layout, so callers can place other windows relative to this strip.
        /// </summary>
        public float Height
        {
            get { return mRect.height; }
        }

        public void SetData(ClientMatchSeason season)
        {
            CSNetBase.MatchSeason data = season.mSeasonData;
            // A null season name is shown as an empty label.
            mTxtSeasonName.SetText(data.sSeasonName != null ? data.sSeasonName : string.Empty);
            // Month/day pairs with no zero padding, so a season running from March 1 to May 31
            // shows as 3/1 - 5/31.
            mTxtSeasonTime.SetText(string.Format("{0}/{1} - {2}/{3}", data.nStartMonth, data.nStartDay, data.nEndMonth, data.nEndDay));
            mTxtScore.SetText(season.mySeasonRecords.nSeasonScore.ToString());
            mTxtRank.SetText(season.mySeasonRecords.nSeasonRank.ToString());

            string sGroup = string.Empty;
            string sElement = string.Empty;
            // The rating lookup fills the sprite group and element names through ref. If either
            // one stays empty there is no badge for that rating, and the image is hidden so a
            // badge set by an earlier call is not left showing.
            MGUIManager.Instance.GetSeasonRating(season.mySeasonRecords.nRecentRating, ref sGroup, ref sElement);
            if (sGroup != string.Empty && sElement != string.Empty)
            {
                mImgRate.InitImage(sGroup, sElement);
                mImgRate.Show(true);
            }
            else
            {
                mImgRate.Show(false);
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            // Widget names must match the layout's names exactly; any other label falls through to
            // the base factory and is not stored in a field.
            if (winName == "txtSeasonName")
            {
                mTxtSeasonName = new MWinLabel();
                return mTxtSeasonName;
            }
            else if (winName == "txtSeasonTime")
            {
                mTxtSeasonTime = new MWinLabel();
                return mTxtSeasonTime;
            }
            else if (winName == "txtScore")
            {
                mTxtScore = new MTeamStatusLabel();
                return mTxtScore;
            }
            else if (winName == "txtRank")
            {
                mTxtRank = new MTeamStatusLabel();
                return mTxtRank;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ImgRate")
            {
                mImgRate = new MWinImage();
                return mImgRate;
            }
            return base.CreateImage(winName);
        }
    }
}
