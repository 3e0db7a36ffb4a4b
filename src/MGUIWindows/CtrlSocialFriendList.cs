/*
 * Holds the rows of a friend list stacked vertically with a 5-unit scaled gap, and tracks which
 * single row is selected. SetItems builds rows for search results and SetFriendData builds them
 * for own friends. Each clears the old rows, lays out the new ones, sizes the group to fit and
 * selects the first row. AddSearchBar may then put a search field on top and shift the rows down.
 * SetSelectItem and UpdateSelection keep the selection on a row that lies inside a visible
 * rectangle supplied by the scroll container, and GetSelectItem reads it back.
 */
using System;
using UnityEngine;
using MGUIElements;
using MGameDefines;
using MClientNetDefines;
using CSNetBase;


namespace MGUIWindows
{
    class CtrlSocialFriendList : MWinGroup
    {
        /// <summary>
        /// Null until AddSearchBar runs; GetSearchString returns an empty string in that case.
        /// </summary>
        CtrlSocialFriendSearchItem mSearchBar;
        public CtrlSocialFriendList()
        {
        }
        public void AddSearchBar()
        {
            mSearchBar = new CtrlSocialFriendSearchItem();
            // The bar goes in at index 0 and each existing row is placed again below it. For a bar
            // 50 high and a scaled gap of 5, the first row moves to y 55 and the next to 55 plus
            // that row's height plus 5.
            mChildren.Insert(0, mSearchBar);
            float offsetY = mSearchBar.mRect.height + GetScreenScale(5.0f);
            for (int i = 1; i < mChildren.Count; i++)
            {
                mChildren[i].mRect.y = offsetY;
                offsetY += mChildren[i].mRect.height + GetScreenScale(5.0f);
            }
            // The height is the last running offset minus the trailing gap. The width follows the
            // first child, which is now the bar.
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;
                mRect.height = offsetY - GetScreenScale(5.0f);
            }
        }
        public string GetSearchString()
        {
            if (mSearchBar != null)
            {
                return mSearchBar.GetSearchString();
            }
            return string.Empty;
        }
        public void SetItems(AccountRecordAckData itemdata)
        {
            // Resets the group's own y back to the top and drops the previous rows, including any
            // search bar.
            mRect.y = 0.0f;
            mChildren.Clear();
            float offsetY = 0.0f;
            foreach (AccountRecordServerData data in itemdata.dataList)
            {
                CtrlSocialFriendItem friendItem = new CtrlSocialFriendItem();
                // Search results are shown as non-friends with bFighted 1 and bNew 0, so the fight
                // button is hidden and no badge appears.
                friendItem.SetData(data.nASN, 1, 0, false, data.records);
                mChildren.Add(friendItem);
                friendItem.mRect.y = offsetY;
                offsetY += friendItem.mRect.height + GetScreenScale(5.0f);
            }
            // On empty data the group keeps its old size and nothing is selected.
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;
                mRect.height = offsetY - GetScreenScale(5.0f);
                CtrlSocialFriendItem item = (CtrlSocialFriendItem)mChildren[0];
                item.SetSelected(true);
            }
        }
        public void SetFriendData(FriendDataPack friendPack)
        {
            mRect.y = 0.0f;
            mChildren.Clear();
            float offsetY = 0.0f;
            foreach (FriendData item in friendPack.dataList)
            {
                CtrlSocialFriendItem friendItem = new CtrlSocialFriendItem();
                // Own friends keep their fight and new flags from the server data.
                friendItem.SetData(item.nASN, item.bFighted, item.bNew, true, item.records);
                mChildren.Add(friendItem);
                friendItem.mRect.y = offsetY;
                offsetY += friendItem.mRect.height + GetScreenScale(5.0f);
            }
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;
                mRect.height = offsetY - GetScreenScale(5.0f);
                CtrlSocialFriendItem item = (CtrlSocialFriendItem)mChildren[0];
                item.SetSelected(true);
            }
        }
        public void SetSelectItem(Rect rectVisible, uint nASN)
        {
            // All rows are deselected first. The row matching nASN (the last one if the number
            // repeats) is then selected only if its centre lies inside rectVisible; otherwise no
            // row stays selected and GetSelectItem returns 0.
            CtrlSocialFriendItem selitem = null;
            foreach (MWindow child in mChildren)
            {
                // The type check skips the search bar when it sits at index 0.
                if (child is CtrlSocialFriendItem)
                {
                    CtrlSocialFriendItem item = (CtrlSocialFriendItem)child;
                    item.SetSelected(false);
                    if (item.ASN == nASN)
                    {
                        selitem = item;
                    }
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
        public uint GetSelectItem()
        {
            // Returns the first selected row's account number, or 0 when no row is selected.
            foreach (MWindow child in mChildren)
            {
                if (child is CtrlSocialFriendItem)
                {
                    CtrlSocialFriendItem item = (CtrlSocialFriendItem)child;
                    if (item.Selected)
                    {
                        return item.ASN;
                    }
                }
            }
            return 0;
        }
        public void UpdateSelection(Rect rectVisible)
        {
            // Finds the first selected row whose centre has left rectVisible and deselects it. A
            // selected row that is still visible leaves the selection unchanged.
            int oldselindex = -1;
            for (int i = 0; i < mChildren.Count; i++)
            {
                if (mChildren[i] is CtrlSocialFriendItem)
                {
                    CtrlSocialFriendItem item = (CtrlSocialFriendItem)mChildren[i];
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
            }
            //If the selected item is out of visible area
            if (oldselindex >= 0 && oldselindex < mChildren.Count)
            {
                //Select another item in the visible area
                bool isSelected = false;
                // Only the two neighbours are tried, the row above first, and they are checked by
                // their top-left screen position rather than their centre. With row 3 scrolled out
                // of view, row 2 is tried, then row 4; if neither corner is visible, no row ends
                // up selected.
                if (oldselindex - 1 >= 0 && mChildren[oldselindex - 1] is CtrlSocialFriendItem)
                {
                    CtrlSocialFriendItem item = (CtrlSocialFriendItem)mChildren[oldselindex - 1];
                    if (rectVisible.Contains(item.ScreenPos))
                    {
                        item.SetSelected(true);
                        isSelected = true;
                    }
                }
                if (!isSelected && oldselindex + 1 < mChildren.Count && mChildren[oldselindex + 1] is CtrlSocialFriendItem)
                {
                    CtrlSocialFriendItem item = (CtrlSocialFriendItem)mChildren[oldselindex + 1];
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
