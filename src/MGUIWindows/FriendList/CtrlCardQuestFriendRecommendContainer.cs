/*
 * Vertical scroll wrapper around the recommended-friend list, which is its movable window.
 * Selection calls go through to the list together with the container's visible screen rectangle.
 * After every scroll step, the list is asked to move its selection so that it stays inside that
 * rectangle.
 */
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    class CtrlCardQuestFriendRecommendContainer : MGUIElements.MWinVirticalScrollCtrl
    {
        CtrlCardQuestFriendRecommendList mFriendList;

        public CtrlCardQuestFriendRecommendContainer()
            : base()
        {
            this.mFriendList = new CtrlCardQuestFriendRecommendList();
            this.mMovableWin = this.mFriendList;
            this.mChildren.Add(this.mFriendList);
        }

        public void SetData(CSNetBase.AccountRecordAckData itemsdata)
        {
            mFriendList.SetItems(itemsdata);
        }

        public void SetSelectItem(uint nASN)
        {
            Rect rect = new Rect(this.ScreenPos.x, this.ScreenPos.y, this.mRect.width, this.mRect.height);
            this.mFriendList.SetSelectItem(rect, nASN);
        }

        public uint GetSelectItem()
        {
            return mFriendList.GetSelectItem();
        }

        /// <summary>
        /// The base move runs first so that the list's screen positions are current before
        /// visibility is checked.
        /// </summary>
        protected override void MoveMovableWin(float deltaY)
        {
            base.MoveMovableWin(deltaY);
            Rect rect = new Rect(this.ScreenPos.x, this.ScreenPos.y, this.mRect.width, this.mRect.height);
            mFriendList.UpdateSelection(rect);
        }
    }
}
