/*
 * Lays out mail rows vertically with a 5-unit scaled gap and keeps one row selected within a
 * visible rectangle supplied by the scroll container. SetItems rebuilds the rows and selects the
 * first. SetSelectItem, GetSelectItem and UpdateSelection follow the same rules as the friend list
 * but key on the mail serial. Every child is cast to CtrlSocialMailItem with no type check, so the
 * group must hold mail rows only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGameDefines;
using CSNetBase;


namespace MGUIWindows
{
    class CtrlSocialMailList : MWinGroup
    {
        public CtrlSocialMailList()
        {
        }
        public void SetItems(List<MailData> mails)
        {
            // Scrolls back to the top and removes old rows before building new ones. For two rows
            // 60 high and a gap of 5, the rows sit at y 0 and 65 and the height becomes 130 minus
            // 5, which is 125.
            mRect.y = 0.0f;
            mChildren.Clear();
            float offsetY = 0.0f;
            foreach (MailData item in mails)
            {
                CtrlSocialMailItem friendItem = new CtrlSocialMailItem();
                friendItem.SetData(item);
                mChildren.Add(friendItem);
                friendItem.mRect.y = offsetY;
                offsetY += friendItem.mRect.height + GetScreenScale(5.0f);
            }
            // With no mails the old size is kept and nothing is selected.
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;
                mRect.height = offsetY - GetScreenScale(5.0f);
                CtrlSocialMailItem item = (CtrlSocialMailItem)mChildren[0];
                item.SetSelected(true);
            }
        }
        public void SetSelectItem(Rect rectVisible, long mailsrl)
        {
            // Deselects every row, then reselects the matching serial only if that row's centre is
            // inside rectVisible; if the serial repeats, the last match wins.
            CtrlSocialMailItem selitem = null;
            foreach (MWindow child in mChildren)
            {
                CtrlSocialMailItem item = (CtrlSocialMailItem)child;
                item.SetSelected(false);
                if (item.MailSrl == mailsrl)
                {
                    selitem = item;
                }
            }
            if (selitem != null)
            {
                Vector2 itempos = new Vector2(selitem.ScreenPos.x + selitem.mRect.width / 2, selitem.ScreenPos.y + selitem.mRect.height / 2);
                if (rectVisible.Contains(itempos))
                {
                    selitem.SetSelected(true);
                }
            }
        }
        public long GetSelectItem()
        {
            foreach (MWindow child in mChildren)
            {
                CtrlSocialMailItem item = (CtrlSocialMailItem)child;
                if (item.Selected)
                {
                    return item.MailSrl;
                }
            }
            // 0 means that no row is selected.
            return 0;
        }
        public void UpdateSelection(Rect rectVisible)
        {
            // Only a selected row whose centre left the visible area is deselected; its index is
            // kept so a neighbour can be picked.
            int oldselindex = -1;
            for (int i = 0; i < mChildren.Count; i++)
            {
                CtrlSocialMailItem item = (CtrlSocialMailItem)mChildren[i];
                if (item.Selected)
                {
                    Vector2 itempos = new Vector2(item.ScreenPos.x + item.mRect.width / 2, item.ScreenPos.y + item.mRect.height / 2);
                    if (!rectVisible.Contains(itempos))
                    {
                        oldselindex = i;
                        item.SetSelected(false);
                        break;
                    }
                }
            }
            //If the selected item is out of visible area
            if (oldselindex >= 0 && oldselindex < mChildren.Count)
            {
                //Select another item in the visible area
                bool isSelected = false;
                // The row above is tried first, then the row below, each by its top-left corner.
                // If neither is visible, the list is left with no selection.
                if (oldselindex - 1 >= 0)
                {
                    CtrlSocialMailItem item = (CtrlSocialMailItem)mChildren[oldselindex - 1];
                    if (rectVisible.Contains(item.ScreenPos))
                    {
                        item.SetSelected(true);
                        isSelected = true;
                    }
                }
                if (!isSelected && oldselindex + 1 < mChildren.Count)
                {
                    CtrlSocialMailItem item = (CtrlSocialMailItem)mChildren[oldselindex + 1];
                    if (rectVisible.Contains(item.ScreenPos))
                    {
                        item.SetSelected(true);
                        isSelected = true;
                    }
                }
            }
            
        }
    }
}
