/*
 * Holds three image buttons for level-up, strength and upgrade, each created when the layout
 * requests an image with the matching name; any other name falls back to the base group. Each
 * public field stays null until its named image has been created.
 */
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlCompositeSubOperations : MWinGroup
    {
        public MWinImageBtn mLvUpBtn = null;
        public MWinImageBtn mStrengthBtn = null;
        public MWinImageBtn mUpgradeBtn = null;

        public CtrlCompositeSubOperations()
        {
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "LvUpBtn")
            {
                mLvUpBtn = new MWinImageBtn();
                return mLvUpBtn;
            }
            else if (winName == "StrengthBtn")
            {
                mStrengthBtn = new MWinImageBtn();
                return mStrengthBtn;
            }
            else if (winName == "UpgradeBtn")
            {
                mUpgradeBtn = new MWinImageBtn();
                return mUpgradeBtn;
            }
            return base.CreateImage(winName);
        }
    }
}
