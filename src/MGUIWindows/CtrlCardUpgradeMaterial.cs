/*
 * Upgrade view that pairs the base-material slot with a scrolling list of required items.
 * ResetData looks up the base card in the inventory and picks a hint state for the slot. It also
 * sets the slot's pick and use flags and, when the card can be upgraded, refills the item list
 * from the card's base data.
 */
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlCardUpgradeMaterial : MGUIElements.MWindowGameCtrl
    {
        CtrlCardUpgradeBaseMaterial mBaseCard;
        CtrlUpgradeMaterialListContainer mUpgradeMaterialList;
        public CtrlCardUpgradeMaterial()
        {
            Load("WindowLayouts/CardUpgradeMaterial");
            mBaseCard = new CtrlCardUpgradeBaseMaterial();
            // Centres the slot in the left half of the panel: with a panel 800 wide and a slot 200
            // wide, x = (400 - 200) / 2 = 100. The y line then centres the slot against the list.
            // That field is assigned only in CreateGroup, so Load must have created the
            // MaterialListContainer group before these lines run.
            mBaseCard.mRect.x = (mRect.width / 2.0f - mBaseCard.mRect.width) / 2;
            mBaseCard.mRect.y = mUpgradeMaterialList.mRect.y + (mUpgradeMaterialList.mRect.height - mBaseCard.mRect.height) / 2;
            mChildren.Add(mBaseCard);
        }

        public void ResetData(long nBaseCardSrl, long nBaseMatCardSrl, EUpgradeMatStatus eMatStatus)
        {
            MGameDefines.CardBase cardbase = MSceneData.Instance.GetInvenCardBase(nBaseCardSrl);
            // Both flags start cleared. Only a found material card makes the slot usable, and only
            // the MoreThanOne state makes it pickable.
            mBaseCard.mbPickable = false;
            mBaseCard.mbUsable = false;
            if (cardbase != null)
            {
                // A zero upgrade target means the card cannot be upgraded; the item list is then
                // left as it was.
                if (cardbase.UpgradeTargetID == 0)
                {
                    mBaseCard.Clear();
                    mBaseCard.SetHint(MLDB.Instance.GetString("CardUpgrade_CannotUpgrade"));
                }
                else
                {
                    CSNetBase.CardInfo info = MSceneData.Instance.GetInvenCardInfo(nBaseMatCardSrl);
                    if (info != null)
                    {
                        mBaseCard.ResetInfo(info);
                        mBaseCard.SetHint(string.Empty);
                        mBaseCard.mbUsable = true;
                    }
                    else if (eMatStatus == EUpgradeMatStatus.EUpgradeMat_None)
                    {
                        mBaseCard.Clear();
                        mBaseCard.SetHint(MLDB.Instance.GetString("CardUpgrade_NeedBaseMatCard"));
                    }
                    else if(eMatStatus == EUpgradeMatStatus.EUpgradeMat_MoreThanOne)
                    {
                        mBaseCard.Clear();
                        mBaseCard.mbPickable = true;
                        mBaseCard.SetHint(MLDB.Instance.GetString("CardUpgrade_PickBaseMatCard"));
                    }
                    // The list is refilled for every upgradable card, whatever hint state the slot
                    // ends in.
                    mUpgradeMaterialList.ResetData(cardbase);
                }
            }
            else
            {
                mBaseCard.Clear();
                mBaseCard.SetHint(string.Empty);
            }
        }

        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            if (winName == "MaterialListContainer")
            {
                mUpgradeMaterialList = new CtrlUpgradeMaterialListContainer();
                return mUpgradeMaterialList;
            }
            return base.CreateGroup(winName);
        }

        public enum EUpgradeMatStatus
        {
            EUpgradeMat_None = 0,
            EUpgradeMat_One,
            EUpgradeMat_MoreThanOne,
        }
    }


}
