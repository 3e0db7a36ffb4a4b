/*
 * Small card that keeps the inventory serial given to ResetInfo and reports it with the tag
 * "EnhanceCard" when clicked. Until ResetInfo runs, the serial is 0.
 */
using MGameDefines;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlEnhanceCard: CtrlCardSmall
    {
        protected long mCardSrl = 0;
        public CtrlEnhanceCard()
            : base()
        {

        }
        public override void ResetInfo(CSNetBase.CardInfo info)
        {
            base.ResetInfo(info);
            mCardSrl = info.nCardSrl;
        }
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked("EnhanceCard", mCardSrl);
            }
        }
    }
}
