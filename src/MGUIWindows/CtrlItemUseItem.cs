/*
 * Shows one item's icon, name and carried count next to a button that switches between a use mode
 * and a buy mode. The layout fills the fields through CreateImage and CreateLabel, and SetData
 * must run after that. SetData looks the item up in the item database, then renames and reskins
 * the button, so its window name is what tells the two actions apart.
 */
using UnityEngine;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows
{
	public class CtrlItemUseItem : MWindowGameCtrl
	{
		public CtrlBagItemOpenBtn mbtnItemUseBuy;

		MWinImage mItemIcon;
		MWinLabel mItemName;
		MItemCntLabel mItemCount;

		public CtrlItemUseItem()
		{
			Load("WindowLayouts/ItemUseItem");
		}

		// the button uses the item when enough are carried, else it buys it
		public void SetData(CSNetBase.ItemInfo info, uint nNeedCount)
		{
			ItemData itemdata = new ItemData();
			// If the item id is not in the database, the icon and name keep their previous content
			// and only the count is refreshed.
			if (MLDB.Instance.GetItemData(info.nItemID, ref itemdata))
			{
				// An icon is drawn only when both its group and element names are non-empty.
				if (itemdata.IconGroup != string.Empty && itemdata.IconElement != string.Empty)
				{
					mItemIcon.InitImage(itemdata.IconGroup, itemdata.IconElement);
				}
				mItemName.SetText(itemdata.Name);
			}
			mItemCount.SetText(info.nItemCount.ToString());

			mbtnItemUseBuy.mnItemId = info.nItemID;
			// Example: carrying 3 with nNeedCount 2 gives Use, while carrying 0 always gives Buy,
			// even when nNeedCount is 0.
			if (info.nItemCount > 0 && info.nItemCount >= nNeedCount)
			{
				mbtnItemUseBuy.mWinName = "btnItemUse";
				mbtnItemUseBuy.InitImage("GUI_MainMenu04", "btn_item_use");
				mbtnItemUseBuy.SetText("Use");
			}
			else
			{
				mbtnItemUseBuy.mWinName = "btnItemBuy";
				mbtnItemUseBuy.InitImage("GUI_MainMenu04", "btn_item_buy");
				mbtnItemUseBuy.SetText("Buy");
			}
		}

		/// <summary>
		/// Fades every part of the row by the same alpha, including both the button's image and its
		/// text.
		/// </summary>
		public void SetAlpha(float alpha)
		{
			mItemIcon.SetImgAlpha(alpha);
			mItemName.SetTextAlpha(alpha);
			mItemCount.SetTextAlpha(alpha);
			mbtnItemUseBuy.SetImgAlpha(alpha);
			mbtnItemUseBuy.SetTextAlpha(alpha);
		}

		public override MWindow CreateImage(string winName)
		{
			if (winName == "ItemIcon")
			{
				mItemIcon = new MWinImage();
				return mItemIcon;
			}
			else if (winName == "btnItemUse")
			{
				mbtnItemUseBuy = new CtrlBagItemOpenBtn();
				return mbtnItemUseBuy;
			}
			return base.CreateImage(winName);
		}

		public override MWindow CreateLabel(string winName)
		{
			if (winName == "ItemName")
			{
				mItemName = new MWinLabel();
				return mItemName;
			}
			else if (winName == "ItemCount")
			{
				mItemCount = new MItemCntLabel();
				return mItemCount;
			}
			return base.CreateLabel(winName);
		}
	}
}
