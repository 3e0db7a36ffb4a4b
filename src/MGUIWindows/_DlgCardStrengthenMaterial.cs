/*
 * Lists the materials used for card strengthening in a scrolling panel that slides in from the
 * right. DlgCardStrengthenMaterial hands a dictionary of items to its container, which passes it
 * to a list that rebuilds one row per item, stacked top to bottom. Each row looks up its item in
 * the item table for the icon, name and description, and shows the count from the given data.
 * Clicking a row reports its item ID.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using System.Collections.Generic;
    using MNetwork;
    using MGameDefines;
    using MGUIElements;

    internal class CtrlCardStrengthenMatItem : MWindowGameCtrl
    {
        private ItemData mItemdata;

        private MWinImage mItemIcon;
        private MItemCntLabel mItemCount;
        private MWinLabel mItemName;
        private MWinScaleLabel mItemDesc;

        public CtrlCardStrengthenMatItem()
        {
            Load("WindowLayouts/CardStrengthenMatItem");
        }

        public void SetData(CSNetBase.ItemBase displayData)
        {
            mItemdata = new ItemData();

            // On a failed lookup the row is blanked and the icon hidden, but mItemdata stays as
            // the new empty ItemData, so a click then reports that object's ItemID.
            if (MLDB.Instance.GetItemData(displayData.nItemID, ref mItemdata))
            {
                mItemIcon.InitImage(mItemdata.IconGroup, mItemdata.IconElement);
                mItemCount.SetText(displayData.nItemCount.ToString());

                mItemName.SetText(mItemdata.Name);
                mItemDesc.SetText(mItemdata.ItemDesc);
            }
            else
            {
                mItemIcon.Show(false);// icon 资源尚未提供
                mItemCount.SetText(string.Empty);
                mItemName.SetText(string.Empty);
                mItemDesc.SetText(string.Empty);
            }
        }

        //========================================================================
        public override MWindow CreateImage(string winName)
        {
            if (winName == "ItemIcon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "ItemCount")
            {
                mItemCount = new MItemCntLabel();
                return mItemCount;
            }
            else if (winName == "ItemName")
            {
                mItemName = new MWinLabel();
                return mItemName;
            }
            else if (winName == "ItemDesc")
            {
                // The description label is created with 0.8 as its scale argument.
                mItemDesc = new MWinScaleLabel(0.8f);
                return mItemDesc;
            }
            return base.CreateLabel(winName);
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mItemdata.ItemID);
            }
        }
    }

    internal class CtrlCardStrengthenMatList : MWinGroup
    {
        public CtrlCardStrengthenMatList() { }
        public void ResetItems(Dictionary<uint, CSNetBase.ItemBase> mapItems)
        {
            // Old rows are dropped on every call, so the list holds only the items passed last.
            mChildren.Clear();
            float yPos = 0;
            // Rows follow the dictionary's enumeration order, each placed a scaled 5 units below
            // the previous one.
            foreach (CSNetBase.ItemBase datapair in mapItems.Values)
            {
                CtrlCardStrengthenMatItem item = new CtrlCardStrengthenMatItem();
                item.SetData(datapair);

                mChildren.Add(item);
                item.mRect.y = yPos;
                yPos = yPos + item.mRect.height + GetScreenScale(5f);
            }
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;// make content resize by first item
                // Subtracting the last gap makes the height end at the bottom of the final row;
                // for an empty dictionary, width and height keep their previous values.
                mRect.height = yPos - GetScreenScale(5f);
            }
        }
    }

    public class CtrlCardStrengthenMatContainer : MWinVirticalScrollCtrl
    {
        private CtrlCardStrengthenMatList mMatList = null;
        public CtrlCardStrengthenMatContainer()
        {
            mMatList = new CtrlCardStrengthenMatList();
            // The list is set as the window that the scroll control moves.
            mMovableWin = mMatList;
            mChildren.Add(mMatList);
        }

        public void ResetItems(Dictionary<uint, CSNetBase.ItemBase> mapItems)
        {
            mMatList.ResetItems(mapItems);
        }

        public MWindow GetFirstItem()
        {
            if (mMatList.mChildren.Count > 0)
            {
                return mMatList.mChildren[0];
            }
            return null;
        }
    }

    public class DlgCardStrengthenMaterial : HorizontalMovablePanel
    {
        private CtrlCardStrengthenMatContainer mMatListContainer = null;

        public DlgCardStrengthenMaterial(float VerticalMargin, float HorizontalMargin)
        {
            Load("WindowLayouts/CardStrengthenMaterial");

            // The fixed position sits against the right edge, inset by the margin plus a scaled 5
            // units; the hidden position is just past the right edge.
            mFixedPosX = UnityEngine.Screen.width - GetScreenScale(5) - mRect.width - HorizontalMargin;
            mFixedPosY = VerticalMargin + GetScreenScale(20f);

            mHidePosX = UnityEngine.Screen.width;
            Vector3 pos = new Vector3(mHidePosX, mFixedPosY, 0);
            SetScreenPos(pos);
        }

        public void ResetItems(Dictionary<uint, CSNetBase.ItemBase> mapItems)
        {
            mMatListContainer.ResetItems(mapItems);

            // After the rows are rebuilt, the dialog's current screen position is applied to the
            // container again.
            mMatListContainer.SetScreenPos(mScreenPos);
        }

        //========================================================================
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "MatList")
            {
                mMatListContainer = new CtrlCardStrengthenMatContainer();
                return mMatListContainer;
            }
            return base.CreateGroup(winName);
        }

        /// <summary>
        /// Returns null when the layout created no MatList group or when the list is empty.
        /// </summary>
        public MWindow GetFirstItem()
        {
            if (mMatListContainer != null)
            {
                return mMatListContainer.GetFirstItem();
            }
            return null;
        }
    }
}
