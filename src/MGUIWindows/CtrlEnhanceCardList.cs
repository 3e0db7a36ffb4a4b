/*
 * Grid of small enhance cards built from inventory serials, four per row, with the group's size
 * set from the placed cards.
 */
using MGameDefines;
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlEnhanceCardList: MWinGroup
    {
        public CtrlEnhanceCardList()
        {
        }

        public void ResetCards(List<long> cardSrls)
        {
            // Each call rebuilds every card. Serials with no inventory info are skipped and take
            // no slot.
            mChildren.Clear();
            int nLine = 0;
            int nIdx = 0;
            float startx = 0;
            float starty = 0;
            foreach (long srl in cardSrls)
            {
                CtrlEnhanceCard card = new CtrlEnhanceCard();
                CSNetBase.CardInfo data = MSceneData.Instance.GetInvenCardInfo(srl);
                if (data != null)
                {
                    card.ResetInfo(data);
                    card.mRect.x = startx;
                    card.mRect.y = starty;
                    mChildren.Add(card);
                    ++nIdx;
                    // The fourth card closes a row. With cards 100 wide at scale 1, the x
                    // positions are 0, 110, 220 and 330, so the first row sets the width to 330 +
                    // 100 = 430. Later rows keep that width and start lower by the card height
                    // plus 5 scaled units.
                    if (nIdx >= 4)
                    {
                        if (nLine == 0)
                        {
                            mRect.width = startx + card.mRect.width;
                        }
                        startx = 0;
                        starty += card.mRect.height + GetScreenScale(5);
                        nIdx = 0;
                        ++nLine;
                    }
                    else
                    {
                        startx += card.mRect.width + GetScreenScale(10);
                    }
                }
            }
            if (mChildren.Count > 0)
            {
                if (nLine == 0)
                {
                    mRect.width = startx + mChildren[0].mRect.width;
                }
                // The height is the last row's y offset plus the first card's height.
                mRect.height = starty + mChildren[0].mRect.height;
            }
        }
    }
}
