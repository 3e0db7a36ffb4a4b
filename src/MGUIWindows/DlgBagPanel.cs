/*
 * Shows the item inventory in a sliding panel with three scrolling containers, each filled by
 * filtering MSceneData's inventory on item count and item type from MLDB. DlgBagPanel creates its
 * containers and tabs from the layout, and each Reset method shows one container, builds a
 * filtered list and hands it down through CtrlBagItemContainer to CtrlBagItemList. That list then
 * builds one CtrlBagItem row per entry and stacks the rows. A row fills its icon, labels and two
 * buttons from the item's static data, and it hides a button when the item has no card pool or
 * shield type.
 */
using System.Collections.Generic;
using UnityEngine;
using MGameDefines;
using MGUIElements;
namespace MGUIWindows {
internal class CtrlBagItem : MWindowGameCtrl {
    private ItemData mItemdata;
    private CSNetBase.ItemInfo mItemInfo;
    private MWinImage mItemIcon;
    private MItemCntLabel mItemCount;
    private MWinLabel mItemName;
    private MWinScaleLabel mItemDesc;
    public CtrlBagItemOpenBtn mbtnBagItemOpen;
    public CtrlBagItemOpenBtn mbtnBagItemUse;
    public CtrlBagItem() {
        Load("WindowLayouts/BagItem");
    }
    /// <summary>
    /// Stores the network info, then looks up static item data; everything after the lookup is
    /// driven by that data.
    /// </summary>
    public void SetData(CSNetBase.ItemInfo info) {
        mItemInfo = info;
        mItemdata = new ItemData();
        // If MLDB has no data for the item ID, the row keeps its layout defaults: no name,
        // description, count or icon, and both buttons stay visible with their item ID unset.
        if (!MLDB.Instance.GetItemData(info.nItemID, ref mItemdata))
            return;
        // The icon is set only when both group and element are non-empty, so a half-specified icon
        // leaves the layout's image.
        if (mItemdata.IconGroup != string.Empty && 
            mItemdata.IconElement != string.Empty) {
            mItemIcon.InitImage(mItemdata.IconGroup, mItemdata.IconElement);
        }
        mItemName.SetText(mItemdata.Name);
        mItemDesc.SetText(mItemdata.ItemDesc);
        mItemCount.SetText(info.nItemCount.ToString());
        // Each button either receives the item ID or is hidden: the open button is kept for items
        // with a positive CardPoolId, and the use button for items with a positive ShieldType.
        if (mItemdata.CardPoolId > 0) {
            mbtnBagItemOpen.mnItemId = info.nItemID;
        } else {
            mbtnBagItemOpen.Show(false);
        }
        if (mItemdata.ShieldType > 0) {
            mbtnBagItemUse.mnItemId = info.nItemID;
        } else {
            mbtnBagItemUse.Show(false);
        }
    }
    public override MWindow CreateImage(string winName) {
        if (winName == "ItemIcon") {
            mItemIcon = new MWinImage();
            return mItemIcon; 
        }else if (winName == "btnBagItemOpen") {
            mbtnBagItemOpen = new CtrlBagItemOpenBtn();
            return mbtnBagItemOpen;
        }
        else if (winName == "btnBagItemUse") {
            mbtnBagItemUse = new CtrlBagItemOpenBtn();
            return mbtnBagItemUse;
        }
        return base.CreateImage(winName);
    }
    public override MWindow CreateLabel(string winName) {
        if (winName == "ItemCount") {
            mItemCount = new MItemCntLabel();
            return mItemCount; 
        }else if (winName == "ItemName") {
            mItemName = new MWinLabel();
            return mItemName;
        }
        else if (winName == "ItemDesc") {
            mItemDesc = new MWinScaleLabel(0.8f);
            return mItemDesc;
        }
        return base.CreateLabel(winName);
    }
}
internal class CtrlBagItemList : MWinGroup {
    public CtrlBagItemList() {
    }
    /// <summary>
    /// Rebuilds rows top to bottom. Each y is the running sum of earlier heights plus a scaled
    /// 5-unit gap, and the trailing gap is removed from the final height; e.g. three rows of 80
    /// with gap 5 give y 0, 85 and 170 and a height of 250. An empty list keeps the old size.
    /// </summary>
    public void ResetItems(List<CSNetBase.ItemInfo> itemlist) {
        mChildren.Clear();
        float fTotalWidth = 0f;
        foreach(CSNetBase.ItemInfo item in itemlist) {
            CtrlBagItem ctrlitem = new CtrlBagItem();
            ctrlitem.SetData(item);
            mChildren.Add(ctrlitem);
            ctrlitem.mRect.y = fTotalWidth;
            fTotalWidth += ctrlitem.mRect.height + 
                GetScreenScale(5);
        }
        if (mChildren.Count > 0) {
            mRect.width = mChildren[0].mRect.width;
            mRect.height = fTotalWidth - GetScreenScale(5);
        }
    }
}
public class CtrlBagItemContainer : MWinVirticalScrollCtrl {
    #region Data
    CtrlBagItemList mItemList;
    #endregion
    #region Init
    //call base for supporting bounce action in a movablewin
    public CtrlBagItemContainer() :
        base() {
        // The item list is the scroll control's movable window, so scrolling moves the stacked
        // rows within this container.
        mItemList = new CtrlBagItemList();
        this.mMovableWin = mItemList;
        mChildren.Add(mItemList);
    }
    #endregion
    #region ButtonActions
    public void ResetItems(List<CSNetBase.ItemInfo> itemlist) {
        mItemList.ResetItems(itemlist);
       
    }
	#endregion
}
public class CtrlBagBtnList : MWinGroup {
    public MWinImageBtn mbtnBagPanelBack;
    public CtrlBagBtnList() {
    
    }
     public override MWindow CreateImage(string winName) {
        if (winName == "btnBagPanelBack") {
            mbtnBagPanelBack = new MWinImageBtn();
            return mbtnBagPanelBack;
        }
        return base.CreateImage(winName);
    }
}
public class DlgBagPanel : HorizontalMovablePanel {
    MWinImageBtn mTabGeneral;
    MWinImageBtn mTabEnhance;
    MWinImageBtn mTabUpgrade;
    CtrlBagItemContainer mGeneralItemContainer;
    CtrlBagItemContainer mEnhanceItemContainer;
    CtrlBagItemContainer mUpgradeItemContainer;
    CtrlBagBtnList mBtnList;
    /// <summary>
    /// Serial stored by ResetForAddShield; this panel only keeps it and never reads it.
    /// </summary>
    public long mnPendingBaseSrl;
    #region Operations
    /// <summary>
    /// Centres the panel horizontally, e.g. screen 1280 and width 800 give x 240, and places it
    /// just below VerticalMargin. It starts at mHidePosX = Screen.width, fully off the right edge,
    /// until moved to the fixed position.
    /// </summary>
    public DlgBagPanel(float VerticalMargin) {
        Load("WindowLayouts/BagPanel");
        mFixedPosX = (Screen.width - mRect.width)/2;
        mFixedPosY = VerticalMargin + GetScreenScale(3);
        mHidePosX = Screen.width;
        SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
    }
    /// <summary>
    /// Shows only shield items in the general container and hides the enhance and upgrade tabs, so
    /// the player can only pick from shields. Unlike ResetGeneral it does not call SetCallback
    /// again.
    /// </summary>
    public void ResetForAddShield(long nBaseSrl) {
        mnPendingBaseSrl = nBaseSrl;
        
        mGeneralItemContainer.Show(true);
        mEnhanceItemContainer.Show(false);
        mUpgradeItemContainer.Show(false);
        mTabEnhance.Show(false);
        mTabUpgrade.Show(false);

        List<CSNetBase.ItemInfo> filteredlist = new List<CSNetBase.ItemInfo>();
        foreach (CSNetBase.ItemInfo item in 
            MSceneData.Instance.mDictItemInventory.Values) {
            ItemData newitemdata= new ItemData();
            // An item is listed only if its count is above zero, MLDB knows it and its type is
            // SHIELD; a failed lookup excludes it.
            if (item.nItemCount > 0 &&
                MLDB.Instance.GetItemData(item.nItemID, ref newitemdata) &&
                newitemdata.ItemType == (uint)EItemTypes.SHIELD) {
                filteredlist.Add(item);
            }
        }
        mGeneralItemContainer.ResetItems(filteredlist);

        // Reapplied at the current position once the new rows exist, so the rebuilt list is placed
        // with the panel.
        SetScreenPos(mScreenPos);
        
    }
    /// <summary>
    /// Restores the normal view: the general container with both other tabs visible, listing every
    /// held item except ENHANCE and CRYSTAL types.
    /// </summary>
    public void ResetGeneral() {
        mGeneralItemContainer.Show(true);
        mEnhanceItemContainer.Show(false);
        mUpgradeItemContainer.Show(false);
        mTabEnhance.Show(true);
        mTabUpgrade.Show(true);
        
        List<CSNetBase.ItemInfo> filteredlist = new List<CSNetBase.ItemInfo>();
        foreach (CSNetBase.ItemInfo item in 
            MSceneData.Instance.mDictItemInventory.Values) {
            ItemData newitemdata= new ItemData();
            if (item.nItemCount > 0 &&
                MLDB.Instance.GetItemData(item.nItemID, ref newitemdata) &&
                newitemdata.ItemType != (uint)EItemTypes.ENHANCE &&
                newitemdata.ItemType != (uint)EItemTypes.CRYSTAL) {
                filteredlist.Add(item);
            }
        }
        mGeneralItemContainer.ResetItems(filteredlist);

        SetScreenPos(mScreenPos);
        // Re-sent after the rows are rebuilt; row buttons are created fresh on every reset.
        SetCallback(mCallback);
    }
    /// <summary>
    /// Switches to the enhance container, which lists CRYSTAL-type items. Tab visibility is left as
    /// it was last set.
    /// </summary>
    public void ResetEnhace() {
        mGeneralItemContainer.Show(false);
        mEnhanceItemContainer.Show(true);
        mUpgradeItemContainer.Show(false);

        List<CSNetBase.ItemInfo> filteredlist = new List<CSNetBase.ItemInfo>();
        foreach (CSNetBase.ItemInfo item in 
            MSceneData.Instance.mDictItemInventory.Values) {
            ItemData newitemdata= new ItemData();
            // Zero-count items and items MLDB cannot resolve are skipped, as in the other filters.
            if (item.nItemCount > 0 &&
                MLDB.Instance.GetItemData(item.nItemID, ref newitemdata) &&
                newitemdata.ItemType == (uint)EItemTypes.CRYSTAL) {
                filteredlist.Add(item);
            }
        }
        mEnhanceItemContainer.ResetItems(filteredlist);

        SetScreenPos(mScreenPos);
    }
    /// <summary>
    /// Switches to the upgrade container, which lists ENHANCE-type items; tab visibility is not
    /// changed.
    /// </summary>
    public void ResetUpgrade() {
        mGeneralItemContainer.Show(false);
        mEnhanceItemContainer.Show(false);
        mUpgradeItemContainer.Show(true);

        List<CSNetBase.ItemInfo> filteredlist = new List<CSNetBase.ItemInfo>();
        foreach (CSNetBase.ItemInfo item in 
            MSceneData.Instance.mDictItemInventory.Values) {
            ItemData newitemdata= new ItemData();
            if (item.nItemCount > 0 &&
                MLDB.Instance.GetItemData(item.nItemID, ref newitemdata) &&
                newitemdata.ItemType == (uint)EItemTypes.ENHANCE) {
                filteredlist.Add(item);
            }
        }
        mUpgradeItemContainer.ResetItems(filteredlist);
        SetScreenPos(mScreenPos);
    }
	#endregion
    #region Controll
    /// <summary>
    /// Layout names bind the three containers and the button list to fields; every Reset method
    /// assumes all three containers were supplied, since it calls Show on each.
    /// </summary>
    public override MWindow CreateGroup(string winName) {
        if (winName == "GeneralItemContainer") {
            mGeneralItemContainer = new CtrlBagItemContainer();
            return mGeneralItemContainer; 
        }
        else if (winName == "EnhanceItemContainer") {
            mEnhanceItemContainer = new CtrlBagItemContainer();
            return mEnhanceItemContainer; 
        }
        else if (winName == "UpgradeItemContainer") {
            mUpgradeItemContainer = new CtrlBagItemContainer();
            return mUpgradeItemContainer; 
        }
        else if (winName == "BtnList") {
            mBtnList = new CtrlBagBtnList();
            return mBtnList; 
        }
         
        return base.CreateGroup(winName);
    }
    
    public override MWindow CreateImage(string winName) {
        if (winName == "TabGeneral") {
            mTabGeneral = new MWinImageBtn();
            return mTabGeneral;
        }
        else if (winName == "TabEnhance") {
            mTabEnhance = new MWinImageBtn();
            return mTabEnhance;
        }
        else if (winName == "TabUpgrade") {
            mTabUpgrade = new MWinImageBtn();
            return mTabUpgrade;
        }
        return base.CreateImage(winName);
    }
    #endregion
}
} // namespace MGUIWindows
