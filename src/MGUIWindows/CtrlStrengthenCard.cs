/*
 * Strengthen target row: a small card at x 50 scaled, centred vertically in the loaded layout,
 * beside level and element labels kept by the CreateLabel hook.
 */
using MGameDefines;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class CtrlStrengthenCard: MWindowGameCtrl
    {
        MWinLabel mTextLv;
        MWinLabel mElement;
        CtrlCardSmall mCard;
        public CtrlStrengthenCard()
        {
            Load("WindowLayouts/CardStrengthenCard");
            mCard = new CtrlCardSmall();
            mCard.mRect.x = GetScreenScale(50);
            mCard.mRect.y = (mRect.height - mCard.mRect.height) / 2;
            mChildren.Add(mCard);
        }

        public void SetData(long cardsrl, CardBase data)
        {
            mCard.ResetBaseData(data);
            // The level is looked up by serial in the scene data, while the card image and element
            // name come from the passed base data.
            mTextLv.SetText(MSceneData.Instance.GetCardLv(cardsrl).ToString());
            mElement.SetText(MLDB.Instance.GetElementName(data.Element));
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TxtLv")
            {
                mTextLv = new MWinLabel();
                return mTextLv;
            }
            else if (winName == "TxtElement")
            {
                mElement = new MWinLabel();
                return mElement;
            }
            return base.CreateLabel(winName);
        }
    }
}
