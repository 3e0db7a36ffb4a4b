/*
 * Stacks friend rows vertically and tracks which one is selected, using each row's selection
 * marker as the only record of selection. SetItems rebuilds the rows and selects the first one,
 * and SetSelectItem selects a row by ASN. GetSelectItem reads the selection back. UpdateSelection
 * runs while scrolling and hands the selection to a neighbour when the selected row leaves view.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using System;
    using MGUIElements;
    using MGameDefines;
    using CSNetBase;

    class CtrlCardQuestFriendRecommendList : MGUIElements.MWinGroup
    {
        public CtrlCardQuestFriendRecommendList()
        {
        }

        public void SetItems(AccountRecordAckData itemdata)
        {
            // Resetting y returns the list to the top of the scroll area before the rows are
            // rebuilt.
            this.mRect.y = 0f;
            this.mChildren.Clear();
            float num = 0f;
            foreach (AccountRecordServerData current in itemdata.dataList)
            {
                CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem = new CtrlBattleInviteFriendItem();
                ctrlBattleInviteFriendItem.SetData(current.nASN, current.records);
                this.mChildren.Add(ctrlBattleInviteFriendItem);
                ctrlBattleInviteFriendItem.mRect.y = num;
                // Rows sit 5 scaled units apart. Three rows of height 60 at scale 1 get y = 0, 65
                // and 130, and num ends at 195, so the list height becomes 190 once the trailing
                // gap is removed.
                num += ctrlBattleInviteFriendItem.mRect.height + base.GetScreenScale(5f);
            }
            if (this.mChildren.Count > 0)
            {
                this.mRect.width = this.mChildren[0].mRect.width;
                this.mRect.height = num - base.GetScreenScale(5f);
                CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem2 = (CtrlBattleInviteFriendItem)this.mChildren[0];
                ctrlBattleInviteFriendItem2.SetSelected(true);
            }
        }

        /// <summary>
        /// Clears every row, then selects the one whose ASN matches. If two rows share the ASN the
        /// later one wins, and with no match nothing stays selected.
        /// </summary>
        public void SetSelectItem(Rect rectVisible, uint nASN)
        {
            CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem = null;
            foreach (MGUIElements.MWindow current in this.mChildren)
            {
                CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem2 = (CtrlBattleInviteFriendItem)current;
                ctrlBattleInviteFriendItem2.SetSelected(false);
                if (ctrlBattleInviteFriendItem2.ASN == nASN)
                {
                    ctrlBattleInviteFriendItem = ctrlBattleInviteFriendItem2;
                }
            }
            if (ctrlBattleInviteFriendItem != null)
            {
                ctrlBattleInviteFriendItem.SetSelected(true);
            }
        }

        /// <summary>
        /// Returns the first selected row's ASN, or 0 when no row is selected or the list is empty.
        /// </summary>
        public uint GetSelectItem()
        {
            foreach (MGUIElements.MWindow current in this.mChildren)
            {
                CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem = (CtrlBattleInviteFriendItem)current;
                if (ctrlBattleInviteFriendItem.Selected)
                {
                    return ctrlBattleInviteFriendItem.ASN;
                }
            }
            return 0u;
        }

        /// <summary>
        /// Only the first selected row whose centre lies outside the visible rectangle is handled.
        /// A selected row that is still in view leaves everything unchanged.
        /// </summary>
        public void UpdateSelection(Rect rectVisible)
        {
            int num = -1;
            for (int i = 0; i < this.mChildren.Count; i++)
            {
                CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem = (CtrlBattleInviteFriendItem)this.mChildren[i];
                if (ctrlBattleInviteFriendItem.Selected)
                {
                    Vector2 point = new Vector2(ctrlBattleInviteFriendItem.ScreenPos.x + ctrlBattleInviteFriendItem.mRect.width / 2f, ctrlBattleInviteFriendItem.ScreenPos.y + ctrlBattleInviteFriendItem.mRect.height / 2f);
                    if (!rectVisible.Contains(point))
                    {
                        num = i;
                        ctrlBattleInviteFriendItem.SetSelected(false);
                        break;
                    }
                }
            }
            // That row is deselected, then the row above is chosen if its top-left corner is
            // visible, otherwise the row below. For example, with rows 0 to 4 and row 2 selected
            // but scrolled off the top, row 1 is also hidden and row 3's corner is visible, so row
            // 3 becomes selected. If neither neighbour is visible, no row stays selected.
            if (num >= 0 && num < this.mChildren.Count)
            {
                bool flag = false;
                if (num - 1 >= 0)
                {
                    CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem2 = (CtrlBattleInviteFriendItem)this.mChildren[num - 1];
                    if (rectVisible.Contains(ctrlBattleInviteFriendItem2.ScreenPos))
                    {
                        ctrlBattleInviteFriendItem2.SetSelected(true);
                        flag = true;
                    }
                }
                if (!flag && num + 1 < this.mChildren.Count)
                {
                    CtrlBattleInviteFriendItem ctrlBattleInviteFriendItem3 = (CtrlBattleInviteFriendItem)this.mChildren[num + 1];
                    if (rectVisible.Contains(ctrlBattleInviteFriendItem3.ScreenPos))
                    {
                        ctrlBattleInviteFriendItem3.SetSelected(true);
                        flag = true;
                    }
                }
            }
        }
    }
}
