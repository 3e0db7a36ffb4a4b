/*
 * Image button that carries a map id; when enabled, a click reports its window name and that id to
 * the registered callback, and a disabled button ignores clicks.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlActionMapCollectionBtn : MWinImageBtn
    {
        uint mMapId;

        public CtrlActionMapCollectionBtn(uint mapid)
        {
            mMapId = mapid;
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
