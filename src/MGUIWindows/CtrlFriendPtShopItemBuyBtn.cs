/*
 * Image button that carries a shop item ID and, when clicked, passes its window name and that ID
 * to the callback if one is set.
 */
using UnityEngine;
using MGUIElements;
using MGUIWindows;

namespace MGUIWindows
{
    public class CtrlFriendPtShopItemBuyBtn : MWinImageBtn
    {

        public uint mItemID = 0;
        public CtrlFriendPtShopItemBuyBtn()
        {
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mItemID);
            }
        }
    }
}
