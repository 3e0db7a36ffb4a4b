/*
 * Top bar of the random boss scene, showing the boss's HP and MP bars with numbers and a
 * countdown. SetContent stores the remaining seconds and the bar values. OnDraw recomputes the
 * countdown from MSceneData's mRandomBossRecvTime on every draw, so it keeps ticking without new
 * data. The bars, labels and description image are captured by the factory overrides under their
 * layout names.
 */
using System;
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    public class DlgRandomBossSceneTop : MGUIElements.MWindowGame
    {
        CtrlProgressBar mHpBar;
        CtrlProgressBar mMpBar;
        MGUIElements.MWinLabel mtxtTimeLeft;
        MSmallTeamStatusLabel mtxtHP;
        MSmallTeamStatusLabel mtxtMP;
        MGUIElements.MWinImage mImgDesc;
        uint mnTimeLeft;

        public DlgRandomBossSceneTop(float VerticalMargin)
            : base()
        {
            this.Load("WindowLayouts/RandomBossSceneTop");
            this.mRect.width = Screen.width;
            this.SetScreenPos(new Vector3(0, VerticalMargin, 0));
        }

        /// <summary>
        /// A time left of 0 blanks the label. Otherwise the seconds elapsed since the boss data
        /// arrived are subtracted, negative results clamp to 0, and the result prints as h:mm:ss
        /// with only the minutes and seconds padded. For example, 3725 seconds gives hour 1, minute
        /// 125 / 60 = 2 and second 5, shown as 1:02:05, and 36000 shows as 10:00:00.
        /// </summary>
        void UpdateTimeLeft()
        {
            if (mnTimeLeft == 0u)
            {
                mtxtTimeLeft.SetText(String.Empty);
                return;
            }
            else
            {               
                TimeSpan ts = System.DateTime.Now.Subtract(MSceneData.Instance.mRandomBossRecvTime);
                int secondsleft = (int)mnTimeLeft - (int)ts.TotalSeconds;
                if (secondsleft < 0)
                {
                    secondsleft = 0;
                }
                int hour = secondsleft/3600;
                int minute = Mathf.FloorToInt(secondsleft - hour * 60 * 60) /60;
                int second = Mathf.FloorToInt(secondsleft - hour * 60 * 60 - minute * 60);
                String strMin = minute.ToString();
                if(minute<10)
                {
                    strMin = "0" + strMin;
                }
                String strSec = second.ToString();
                if (second < 10)
                {
                    strSec = "0" + strSec;
                }               
                mtxtTimeLeft.SetText(hour.ToString() + ":" +strMin+":"+strSec);
            }
        }

        public void SetContent(uint nHP, uint nHPMax, uint nMP, uint nMPMax, uint nTimeLeft)
	    {
            mnTimeLeft = nTimeLeft;
            this.UpdateTimeLeft();
            
            // Each bar gets its maximum first and its current value second.
            this.mHpBar.Update(nHPMax, nHP);
            this.mMpBar.Update(nMPMax, nMP);

            this.mtxtHP.SetText(nHP.ToString() + "/" + nHPMax.ToString());
            this.mtxtMP.SetText(nMP.ToString() + "/" + nMPMax.ToString());
        }

        public void HideInviteFriendDesc()
        {
            // Does nothing when the layout created no "ImgDesc" image.
            if (this.mImgDesc != null)
            {
                this.mImgDesc.Show(false);
            }
        }

        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            switch (winName)
            {
                case "txtTimeLeft":
                    mtxtTimeLeft = new MWinLabel();
                    return mtxtTimeLeft;
                case "txtHP":
                    mtxtHP = new MSmallTeamStatusLabel();
                    return mtxtHP;
                case "txtMP":
                    mtxtMP = new MSmallTeamStatusLabel();
                    return mtxtMP;
                default:
                    return base.CreateLabel(winName);
            }
        }

        public override MGUIElements.MWindow CreateImage(string winName)
        {
            switch (winName)
            {
                case "ImgDesc":
                    this.mImgDesc = new MWinImage();
                    return this.mImgDesc;
                default:
                    return base.CreateImage(winName);
            }
        }
        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            switch (winName)
            {
                case "ProgressBarHP":
                    this.mHpBar = new CtrlProgressBar();
                    return this.mHpBar;
                case "ProgressBarMP":
                    this.mMpBar = new CtrlProgressBar();
                    return this.mMpBar;
                default:
                    return base.CreateGroup(winName);
            }
        }

        /// <summary>
        /// Refreshing before the base draw keeps the countdown text current each time the bar is
        /// drawn.
        /// </summary>
        public override void OnDraw()
        {
            this.UpdateTimeLeft();
            base.OnDraw();
        }
    }
}
