/*
 * Wraps the friend list in a vertical scroll control, with the list as the movable child that
 * scrolling shifts. After each scroll step it re-checks which row may stay selected, passing the
 * container's own screen rectangle as the visible area.
 */
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    class CtrlSocialFriendListContainer : MWinVirticalScrollCtrl
    {
        CtrlSocialFriendList mFriendList;
        public CtrlSocialFriendListContainer()
        {
            mFriendList = new CtrlSocialFriendList();
            mMovableWin = mFriendList;
            mChildren.Add(mFriendList);
        }
        public string GetSearchString()
        {
            return mFriendList.GetSearchString();
        }
        public void SetData(AccountRecordAckData itemsdata, DlgSocialFriendContent.EShowStatus status)
        {
            mFriendList.SetItems(itemsdata);
            if (status == DlgSocialFriendContent.EShowStatus.EShow_FriendSearch)
            {
                mFriendList.AddSearchBar();
            }
        }
        public void SetFriendData(FriendDataPack friendPack)
        {
            mFriendList.SetFriendData(friendPack);
        }
        public void SetSelectItem(uint nASN)
        {
            Rect rectVisible = new Rect(ScreenPos.x, ScreenPos.y, mRect.width, mRect.height);
            mFriendList.SetSelectItem(rectVisible, nASN);
        }
        public uint GetSelectItem()
        {
            return mFriendList.GetSelectItem();
        }
        protected override void MoveMovableWin(float deltaY)
        {
            // After the base moves the list by deltaY, the selection is moved off any row that
            // left the container's rectangle.
            base.MoveMovableWin(deltaY);
            Rect rectVisible = new Rect(ScreenPos.x, ScreenPos.y, mRect.width, mRect.height);
            mFriendList.UpdateSelection(rectVisible);
        }
    }
}
