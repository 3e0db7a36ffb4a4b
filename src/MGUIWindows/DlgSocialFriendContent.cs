/*
 * A friend panel that slides in horizontally and shows one of three views: own friends, friend
 * requests or search results, each marked by a tab. SetData and SetFriendData set the view and
 * hand the data to the scroll container, which builds the rows. UpdateStatus then highlights the
 * matching tab and refreshes the count badges from MSceneData. Selection and the search text are
 * read and set through the container.
 */
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    public class DlgSocialFriendContent : HorizontalMovablePanel
    {
        public enum EShowStatus
        {
            EShow_Friends,
            EShow_FriendReq,
            EShow_FriendSearch,
        }
        EShowStatus mShowStatus;
        CtrlSocialFriendTabBtn mTabFriend;
        CtrlSocialFriendTabBtn mTabFriendReq;
        CtrlSocialFriendTabBtn mTabFriendSearch;
        CtrlMainFuncAlarm mNewFriendReqAlarm;
        CtrlMainFuncAlarm mNewFriendAlarm;
        CtrlSocialFriendListContainer mListContainer;
        public DlgSocialFriendContent(float VerticalMargin, float HorizontalMargin)
        {
            // Load must come first so the tabs and the container exist before UpdateStatus uses
            // them.
            Load("WindowLayouts/SocialFriendContent");
            // The shown x centres the panel in the width left after the margin: a screen 1000
            // wide, a panel 600 wide and a margin of 100 give 150. The hidden x places the panel
            // just past the left edge, and the panel starts there.
            mFixedPosX = (Screen.width - mRect.width - HorizontalMargin) / 2;
            mFixedPosY = VerticalMargin + GetScreenScale(20.0f);
            mHidePosX = -mRect.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0.0f));
            // mShowStatus still holds its default EShow_Friends here, so the friends tab starts
            // highlighted.
            UpdateStatus();
        }
        private void UpdateStatus()
        {
            // All tabs are cleared and then the one for mShowStatus is set, so only that tab draws
            // at full colour.
            mTabFriend.mbSelected = false;
            mTabFriendReq.mbSelected = false;
            mTabFriendSearch.mbSelected = false;
            switch(mShowStatus)
            {
                case EShowStatus.EShow_Friends:
                    mTabFriend.mbSelected = true;
                    break;
                case EShowStatus.EShow_FriendReq:
                    mTabFriendReq.mbSelected = true;
                    break;
                case EShowStatus.EShow_FriendSearch:
                    mTabFriendSearch.mbSelected = true;
                    break;
            }
            // Each badge is created the first time it is needed, 8 scaled units up and left of its
            // tab, and added as a child. Later calls only update the count and visibility, and a
            // count of zero hides it.
            int nNewReqCount = MSceneData.Instance.GetNewFriendReqCount();
            if(nNewReqCount > 0)
            {
                if(mNewFriendReqAlarm != null)
                {
                    mNewFriendReqAlarm.SetText(nNewReqCount.ToString());
                    mNewFriendReqAlarm.Show(true);
                }
                else
                {
                    mNewFriendReqAlarm = new CtrlMainFuncAlarm();
                    mNewFriendReqAlarm.mRect.x = mTabFriendReq.mRect.x - GetScreenScale(8.0f);
                    mNewFriendReqAlarm.mRect.y = mTabFriendReq.mRect.y - GetScreenScale(8.0f);
                    mNewFriendReqAlarm.SetText(nNewReqCount.ToString());
                    mChildren.Add(mNewFriendReqAlarm);
                }
            }
            else
            {
                if(mNewFriendReqAlarm != null)
                {
                    mNewFriendReqAlarm.Show(false);
                }
            }
            int nNewFriendCount = MSceneData.Instance.GetNewFriendCount();
            if (nNewFriendCount > 0)
            {
                if (mNewFriendAlarm != null)
                {
                    mNewFriendAlarm.SetText(nNewFriendCount.ToString());
                    mNewFriendAlarm.Show(true);
                }
                else
                {
                    mNewFriendAlarm = new CtrlMainFuncAlarm();
                    mNewFriendAlarm.mRect.x = mTabFriend.mRect.x - GetScreenScale(8.0f);
                    mNewFriendAlarm.mRect.y = mTabFriend.mRect.y - GetScreenScale(8.0f);
                    mNewFriendAlarm.SetText(nNewFriendCount.ToString());
                    mChildren.Add(mNewFriendAlarm);
                }
            }
            else
            {
                if (mNewFriendAlarm != null)
                {
                    mNewFriendAlarm.Show(false);
                }
            }
        }
        public string GetSearchString()
        {
            return mListContainer.GetSearchString();
        }
        public void SetSelectItem(uint nASN)
        {
            mListContainer.SetSelectItem(nASN);
        }
        public uint GetSelectItem()
        {
            return mListContainer.GetSelectItem();
        }
        // API
        public void SetData(EShowStatus status, AccountRecordAckData itemsdata)
        {
            // The status is stored before the container uses it, since it decides whether the
            // search bar is added.
            mShowStatus = status;
            mListContainer.SetData(itemsdata, mShowStatus);
            UpdateStatus();
            // Re-applies the panel's current position once the rows and badges have been rebuilt.
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0.0f));
        }
        public void SetFriendData(FriendDataPack friendPack)
        {
            // Friend data always switches the panel to the friends view.
            mShowStatus = EShowStatus.EShow_Friends;
            mListContainer.SetFriendData(friendPack);
            UpdateStatus();
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0.0f));
        }
        // override base functions
        public override MWindow CreateImage(string winName)
        {
            // Layout names map to the tab fields here. All three tabs must be in the layout, since
            // UpdateStatus sets their flags without null checks.
            if (winName == "TabFriend")
            {
                mTabFriend = new CtrlSocialFriendTabBtn();
                return mTabFriend;
            }
            else if (winName == "TabFriendRequest")
            {
                mTabFriendReq = new CtrlSocialFriendTabBtn();
                return mTabFriendReq;
            }
            else if (winName == "TabFriendSearch")
            {
                mTabFriendSearch = new CtrlSocialFriendTabBtn();
                return mTabFriendSearch;
            }
            return base.CreateImage(winName);
        }
        public override MWindow CreateGroup(string winName)
        {
            // The container is built from the layout group of this name; other names go to the
            // base factory.
            if (winName == "FriendListContainer")
            {
                mListContainer = new CtrlSocialFriendListContainer();
                return mListContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
