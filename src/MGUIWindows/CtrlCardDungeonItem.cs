/*
 * Row control for one card dungeon. The constructor loads its layout, whose Create* hooks fill the
 * name label, two progress labels with their icons, two status tags, a right-end background image
 * and a horizontally scrolling container of reward cards. The taken flag is fixed at construction:
 * it greys the text, icons and background, and SetName uses it to pick the tag. SetCardStatus
 * fills the reward container and then resizes the row so it ends at the right-end image. Presses
 * tint the background grey until release, and clicks report the dungeon id to the callback.
 */
using MGUIElements;
using UnityEngine;
using System.Collections.Generic;

namespace MGUIWindows
{
    // card dungeon item
    public class CtrlCardDungeonItem : MWindowGameCtrl
    {
        private uint mnDungeonId;
        private bool mbTaken;
        private bool mbPressed;
        private MWinLabel mDungeonName;
        private MWinLabel mDungeonItemProgress;
        private MWinImage mItemProgressIcon;
        private MWinLabel mDungeonProgress;
        private MWinImage mProgressIcon;
        private MWinImage mproceedTagImg;
        private MWinImage mpassTagImg;
        private MWinImage mbgImgRightEnd;

        /// <summary>
        /// Horizontal scroll area holding the reward cards, assigned when the layout creates its
        /// earnCardContainer group.
        /// </summary>
        private CardDungonRewardCardListContainer mCardDungonRewardCardListContainer;
        public CtrlCardDungeonItem(uint dungeonId, bool bTaken)
        {
            mnDungeonId = dungeonId;
            mbTaken = bTaken;

            Load("WindowLayouts/CardDungeonItem");
            // Both tags start hidden until SetName shows exactly one of them.
            mproceedTagImg.Show(false);
            mpassTagImg.Show(false);
        }

        public uint DungeonID
        {
            // Read by the dungeon list to find a row by its id.
            get { return mnDungeonId; }
        }

        public void SetName(string name)
        {
            // A taken dungeon shows grey text and the pass tag; otherwise the text is green and
            // the in-progress tag shows.
            if (mbTaken == true)
            {
                mDungeonName.SetTextColor(Color.grey);
                mproceedTagImg.Show(false);
                mpassTagImg.Show(true);
            }
            else
            {
                mDungeonName.SetTextColor(Color.green);            
                mproceedTagImg.Show(true);
                mpassTagImg.Show(false);
            }
            mDungeonName.SetText(name);
        }

        public void SetItemProgress(float fItemProgress)
        {
            if (mbTaken == true)
            {
                mDungeonItemProgress.SetTextColor(Color.grey);
                mItemProgressIcon.SetImageColor(Color.grey);
            }

            // The fraction becomes a floored percent: 0.456 gives "45%" and 1.0 gives "100%".
            string text = Mathf.FloorToInt(fItemProgress * 100.0f).ToString() + "%";
            mDungeonItemProgress.SetText(text);
        }

        public void SetProgress(float fProgress)
        {
            if (mbTaken == true)
            {
                mDungeonProgress.SetTextColor(Color.grey);
                mProgressIcon.SetImageColor(Color.grey);
            }

            // The same floored percent as for item progress, so 0.999 shows "99%", not "100%".
            string text = Mathf.FloorToInt(fProgress * 100.0f).ToString() + "%";
            mDungeonProgress.SetText(text);
        }

        public void SetCardStatus(List<CSNetBase.ItemEarnStatus> status)
        {
            mCardDungonRewardCardListContainer.SetCards(status);
            // SetCards sets the container width first. The end cap is then placed 1 scaled unit
            // inside the container's right edge so the two overlap, and the row width is stretched
            // to end where the cap ends.
            mbgImgRightEnd.mRect.x = mCardDungonRewardCardListContainer.mRect.x + mCardDungonRewardCardListContainer.mRect.width - GetScreenScale(1.0f);

            mRect.width = mbgImgRightEnd.mRect.x + mbgImgRightEnd.mRect.width;
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnDungeonId);
            }
        }

        public override void OnDraw()
        {
            if( false == mbShow )
            {
                return;
            }
            GUI.BeginGroup(mRect);

            if( null != mImageDislay )
            {
                Color oldcolor = GUI.color;
                // Unlike the chapter row, this row has no alpha. The background is grey while
                // pressed or when taken, and the old GUI.color is restored after drawing it.
                if (mbPressed || mbTaken)
                {
                    GUI.color = Color.gray;
                }
                GUI.DrawTextureWithTexCoords(new Rect(0.0f, 0.0f, mRect.width, mRect.height), mImageDislay.mTexture, mImageDislay.texCoords);
                GUI.color = oldcolor;
            }

            OnDrawChildren();
            

            GUI.EndGroup();
        }

        public override void OnMousePressed()
        {
            mbPressed = true;
        }

        public override void OnMouseReleased()
        {
            mbPressed = false;
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "dungeon_name")
            {
                mDungeonName = new MWinLabel();
                return mDungeonName;
            }
            if (winName == "dungeon_itemprogress")
            {
                mDungeonItemProgress = new MWinLabel();
                return mDungeonItemProgress;
            }             
            if (winName == "dungeon_progress")
            {
                mDungeonProgress = new MWinLabel();
                return mDungeonProgress;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ProgressImg")
            {
                mProgressIcon = new MWinImage();
                return mProgressIcon;
            }
            if (winName == "ItemProgressImg")
            {
                mItemProgressIcon = new MWinImage();
                return mItemProgressIcon;
            }
            if (winName == "proceedTagImg")
            {
                mproceedTagImg = new MWinImage();
                return mproceedTagImg;
            }
            if (winName == "passTagImg")
            {
                mpassTagImg = new MWinImage();
                return mpassTagImg;
            }
            if (winName == "bgImgRightEnd")
            {
                mbgImgRightEnd = new MWinImage();
                return mbgImgRightEnd;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "earnCardContainer")
            {
                mCardDungonRewardCardListContainer = new CardDungonRewardCardListContainer();
                return mCardDungonRewardCardListContainer;
            }
            
            return base.CreateGroup(winName);
        }
    }
}
