/*
 * A search row with a text field and a search button, built from its layout through the Create
 * overrides; GetSearchString reads the field's current text.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    class CtrlSocialFriendSearchItem : MWindowGameCtrl
    {
        MWinTextField mEditSearch;
        MWinImageBtn mBtnSearch;
        public CtrlSocialFriendSearchItem()
        {
            // The field exists only after Load has called CreateTextField, so the 12-character
            // limit is set afterwards.
            Load("WindowLayouts/SocialFriendSearchItem");
            mEditSearch.SetMaxLen(12);
        }
        public string GetSearchString() { return mEditSearch.GetText(); }
        // override base functions
        public override MWindow CreateTextField(string winName)
        {
            // Matched layout names keep their control in a field; other names go to the base
            // factory.
            if (winName == "EditSearch")
            {
                mEditSearch = new MWinTextField();
                return mEditSearch;
            }
            return base.CreateTextField(winName);
        }
        public override MWindow CreateImage(string winName)
        {
            if (winName == "BtnSearch")
            {
                mBtnSearch = new MWinImageBtn();
                return mBtnSearch;
            }
            return base.CreateImage(winName);
        }
    }
}
