/*
 * A dialog that shows the player's accomplishments in a scrolling container, centred horizontally
 * and vertically in the screen area below a given top offset. It rebuilds or updates the
 * container's items, then reapplies the panel's own position and callback. Each draw paints the
 * container's effects over the normal panel.
 */
using System.Linq;
using MGUIElements;
using UnityEngine;
using CSNetBase;

namespace MGUIWindows
{
    public class DlgAccomplishmentPanel : MWindowGame
    {
        protected CtrlAccomplishmentItemContainer mAccomplishmentContainer;
        protected MWinImageBtn mbtnAccomplishmentBack;

        public DlgAccomplishmentPanel(float fVertical) : base()
        {
            Load("WindowLayouts/AccomplishmentPanel");
            // For example, with a screen 800 tall, an offset of 100 and a panel 300 tall, y = 100
            // + (800 - 100 - 300) / 2 = 300.
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, fVertical + (Screen.height - fVertical - mRect.height) / 2, 0));
        }

        public void ResetItems(AccomplishmentPack pack)
        {
            mAccomplishmentContainer.ResetItems(pack.lAccomplishment);

            // The current position and callback are reapplied after the items change, so the base
            // calls act on the window tree as it now stands.
            SetScreenPos(ScreenPos);
            SetCallback(mCallback);
        }

        public void Take(AccomplishmentInfo updatedItem)
        {
            mAccomplishmentContainer.Take(updatedItem);
            SetScreenPos(ScreenPos);
            SetCallback(mCallback);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "AccomplishmentContainer")
            {
                mAccomplishmentContainer = new CtrlAccomplishmentItemContainer();
                return mAccomplishmentContainer;
            }

            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnAccomplishmentBack")
            {
                mbtnAccomplishmentBack = new MWinImageBtn();
                return mbtnAccomplishmentBack;
            }

            return base.CreateImage(winName);
        }

        public override void OnDraw()
        {
            base.OnDraw();
            // Effects are drawn after the base draw so they appear on top of the panel contents.
            mAccomplishmentContainer.DrawEffect();
        }
    }
}
