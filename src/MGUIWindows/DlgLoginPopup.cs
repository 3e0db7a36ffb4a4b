/*
 * Centres the login choice popup on screen and builds its EnterGame and EnterByAccount entries as
 * image buttons without keeping them in fields. Labels come from the base class unchanged.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;
using MActionDefines;

namespace MGUIWindows
{
    public class DlgLoginPopup : MWindowGame
    {
        public DlgLoginPopup()
        {
            Load("WindowLayouts/LoginPopup");
            SetScreenPos(new Vector3((Screen.width - mRect.width)/2, (Screen.height - mRect.height)/2,0));
            
        }
       
        public override MWindow CreateLabel(string winName)
        {
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "EnterGame")
            {
                return new MWinImageBtn();
            }
            else if (winName == "EnterByAccount")
            {
                return new MWinImageBtn();
            }
            return base.CreateImage(winName);
        }
    }
}
