/*
 * Panel that shows inventory card serials as a grid of selectable material cards under a title
 * image. Load builds the layout, and the CreateGroup and CreateImage hooks fill
 * mEnhanceMaterialList and mtxtTitle during it; ResetCards and SetSaleMode need both fields.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlCardEnhanceMaterial: MWindowGameCtrl
    {
        CtrlEnhanceMaterialList mEnhanceMaterialList = null;
        MWinImage mtxtTitle = null;
        public CtrlCardEnhanceMaterial()
        {
            Load("WindowLayouts/CardEnhanceMaterial");
        }
        public void ResetCards(List<long> cardSrls)
        {
            mEnhanceMaterialList.ResetCards(cardSrls);
            // Hands this control's callback down, so clicks on the rebuilt cards reach the same
            // listener; each card reports the tag "EnhanceCard" with its serial.
            mEnhanceMaterialList.SetCallback(mCallback);
            SetScreenPos(ScreenPos);
        }

        public void SetSaleMode()
        {
            mtxtTitle.InitImage("GUI_MainMenu_New", "card_sell_txt");
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "MaterialList")
            {
                mEnhanceMaterialList = new CtrlEnhanceMaterialList();
                return mEnhanceMaterialList;
            }
            return base.CreateGroup(winName);
        }
        public override MWindow CreateImage(string winName)
        {
            if (winName == "txtTitle")
            {
                mtxtTitle = new MWinImage();
                return mtxtTitle;
            }
            return base.CreateImage(winName);
        }
    }
}
