/*
 * Two-column grid of required upgrade items read from a card's base data. The grid is sized from
 * its items and moved to screen position zero after each rebuild.
 */
using UnityEngine;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlUpgradeMaterialList: MWinGroup
    {
        public CtrlUpgradeMaterialList()
        {

        }

        public void ResetData(CardBase data)
        {
            mChildren.Clear();
            int nLine = 0;
            int nIdx = 0;
            float startx = 0;
            float starty = 0;
            foreach (CSNetBase.ItemBase matitemdata in data.UpgradeMats)
            {
                // The first entry with an ID of zero or below ends the grid; entries after it are
                // not shown.
                if (matitemdata.nItemID <= 0)
                {
                    break;
                }
                CtrlUpgradeMatItem item = new CtrlUpgradeMatItem();
                item.SetItem(matitemdata);
                item.mRect.x = startx;
                item.mRect.y = starty;
                mChildren.Add(item);
                ++nIdx;
                // Every second item closes a row. With items 150 wide at scale 1, the second item
                // sits at x 160 and the row width becomes 160 + 150 = 310. The next row starts
                // lower by the item height plus 10 scaled units.
                if (nIdx%2 == 0)
                {
                    if (nLine == 0)
                    {
                        mRect.width = startx + item.mRect.width;
                    }
                    startx = 0;
                    starty += item.mRect.height + GetScreenScale(10);
                    nIdx = 0;
                    ++nLine;
                }
                else
                {
                    startx += item.mRect.width + GetScreenScale(10);
                }
            }
            if (mChildren.Count > 0)
            {
                if (nLine == 0)
                {
                    mRect.width = startx + mChildren[0].mRect.width;
                }
                mRect.height = starty + mChildren[0].mRect.height;
            }
            // Each rebuild puts the grid back at position zero.
            SetScreenPos(Vector3.zero);
        }

    }
}
