/*
 * Image button bound to a map id that forwards enabled clicks, with its window name and the id, to
 * the callback, and can borrow its parent's hit area.
 */
using System;
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlActionMapEnterBtn : MWinImageBtn
    {
        uint mMapId;
        MWindow mParent;
        public CtrlActionMapEnterBtn(uint mapid, MWindow parent)
        {
            mMapId = mapid;
            mParent = parent;
        }

        public override bool Contains(Vector2 screenPos)
        {
            // With a parent, hit-testing uses the parent's whole area, so a press anywhere on the
            // parent counts as a press on this button.
            if (mParent != null)
            {
                return mParent.Contains(screenPos);
            }
            return base.Contains(screenPos);
        }

        public override void OnClick()
        {
            if (false == mbEnabled)
            {
                return;
            }
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mMapId);
            }
        }
    }
}
