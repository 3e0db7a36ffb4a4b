/*
 * Puts the mail list inside a vertical scroll control as its movable child. It passes the
 * container's screen rectangle to the list as the visible area for selection changes.
 */
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    class CtrlSocialMailListContainer : MWinVirticalScrollCtrl
    {
        CtrlSocialMailList mMailList;
        public CtrlSocialMailListContainer()
        {
            mMailList = new CtrlSocialMailList();
            mMovableWin = mMailList;
            mChildren.Add(mMailList);
        }
        public void SetData(List<MailData> mails)
        {
            mMailList.SetItems(mails);
        }
        public void SetSelectItem(long mailsrl)
        {
            // The visible area is the container's own screen position and size.
            Rect rectVisible = new Rect(ScreenPos.x, ScreenPos.y, mRect.width, mRect.height);
            mMailList.SetSelectItem(rectVisible, mailsrl);
        }
        public long GetSelectItem()
        {
            return mMailList.GetSelectItem();
        }
        protected override void MoveMovableWin(float deltaY)
        {
            // The selection is re-checked after every scroll move, so it follows rows that stay in
            // view.
            base.MoveMovableWin(deltaY);
            Rect rectVisible = new Rect(ScreenPos.x, ScreenPos.y, mRect.width, mRect.height);
            mMailList.UpdateSelection(rectVisible);
        }
    }
}
