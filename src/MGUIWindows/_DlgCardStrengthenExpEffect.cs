/*
 * Plays the experience gain after a card is enhanced, and shows enlarged card detail screens.
 * DlgCardEnhanceExpEffect takes the old and new total experience in ResetDatas. On each OnDraw it
 * advances a timer and interpolates experience linearly over mAnimTime seconds, refreshing the
 * progress bar within the current level and a growth label. EndAnim jumps the timer to the end, so
 * the next draw shows the final value. DlgCardDetailMax fills the screen with a double-size card,
 * its stats and its description, built from an owned card or from a card ID alone, and reports
 * clicks to its callback.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using System.Collections.Generic;
    using MNetwork;
    using MGameDefines;
    using MGUIElements;

    public class DlgCardEnhanceExpEffect : MWindowGame
    {
        CtrlProgressBar mGrowthProgress;
        MTeamStatusLabel mtxtGrowth;

        /// <summary>
        /// Seconds elapsed since the animation began; IsPlaying is true while this is below
        /// mAnimTime.
        /// </summary>
        private float mCurAnimTime;
        private uint mCurExp;

        private uint mExpStart;
        private uint mExpAdd;
        private uint mStartLv;

        private CardBase mbasedata;

        /// <summary>
        /// Length of the gain animation in seconds.
        /// </summary>
        private float mAnimTime = 3f;

        public  DlgCardEnhanceExpEffect()
        {
            Load("WindowLayouts/CardEnhanceExpEffect");

            // Centered horizontally and placed a scaled 20 units above the bottom of the screen.
            SetScreenPos(new Vector3((UnityEngine.Screen.width - mRect.width) / 2, UnityEngine.Screen.height - mRect.height - GetScreenScale(20f)));
        }

        public void ResetDatas(CSNetBase.CardInfo oldCardInfo, CSNetBase.CardInfo newCardInfo)
        {
            mbasedata = MLDB.Instance.GetCardBase(newCardInfo.nCardID);
            // Without base card data no growth type is known, so the fields stay as they were and
            // OnDraw draws nothing.
            if (mbasedata == null)
            {
                return;
            }

            mCurExp = oldCardInfo.nExpAll;
            mExpStart = mCurExp;
            // The gain is the difference between the two totals; the start level is fixed here so
            // the label can count the levels gained.
            mExpAdd = newCardInfo.nExpAll - mCurExp;
            mStartLv = MLDB.Instance.GetCardLv((uint)(mbasedata.GrownType), mExpStart);

        }

        public bool IsPlaying()
        {
            return mCurAnimTime < mAnimTime;
        }

        public void EndAnim()
        {
            mCurAnimTime = mAnimTime;
        }

        public override void OnDraw()
        {
            if (mbasedata == null)
            {
                return;
            }

            // The timer runs on frame time, so the animation lasts the same number of seconds at
            // any frame rate.
            mCurAnimTime += Time.deltaTime;

            if (mCurAnimTime < mAnimTime)
            {
                // Linear interpolation: with a start of 100, a gain of 300 and 1.5 of 3 seconds
                // passed, experience is 100 + 300 × 1.5 / 3 = 250.
                mCurExp = (uint)(mExpStart + mExpAdd * mCurAnimTime / mAnimTime);
                uint LvMinExp = 0;
                uint LvMaxExp = 0;
                // Gets the experience bounds of the level that holds the current value, so the bar
                // shows progress within that level only.
                MLDB.Instance.GetCardExpGap((uint)(mbasedata.GrownType), mCurExp, ref LvMinExp, ref LvMaxExp);

                mGrowthProgress.Update(LvMaxExp - LvMinExp, mCurExp - LvMinExp);
                uint newLv = MLDB.Instance.GetCardLv((uint)(mbasedata.GrownType), mCurExp);
                float progress = (mCurExp - LvMinExp) / (float)(LvMaxExp - LvMinExp);
                // Levels gained plus the fraction of the current level, times 100. Starting at
                // level 3 and now a quarter into level 4 gives (0.25 + 4 − 3) × 100 = 125.
                uint ToDipNum = (uint)((progress + newLv - mStartLv) * 100.0f);
                mtxtGrowth.SetText(ToDipNum.ToString() + "p");
            }
            else
            {
                uint LvMinExp = 0;
                uint LvMaxExp = 0;
                // Once time is up, experience snaps to the exact final total; the growth label
                // keeps its last animated text.
                mCurExp = mExpStart + mExpAdd;
                MLDB.Instance.GetCardExpGap((uint)(mbasedata.GrownType), mCurExp, ref LvMinExp, ref LvMaxExp);
                mGrowthProgress.Update(LvMaxExp - LvMinExp, mCurExp - LvMinExp);
            }

            base.OnDraw();
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "ProgressBar")
            {
                mGrowthProgress = new CtrlProgressBar();
                return mGrowthProgress;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtGrowth")
            {
                mtxtGrowth = new MTeamStatusLabel();
                return mtxtGrowth;
            }
            return base.CreateLabel(winName);
        }

    }



    public class CtrlCardDetailDesc : MWindowGameCtrl
    {
        private MWinLabel mDesc;
        public CtrlCardDetailDesc()
        {
            Load("WindowLayouts/CardDetailDesc");
        }

        public void SetDesc(string desc)
        {
            mDesc.SetText(desc);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtDesc")
            {
                mDesc = new MWinLabel();
                return mDesc;
            }
            return base.CreateLabel(winName);
        }
    }

    public class DlgCardDetailMax : MWindowGame
    {
        public CtrlCardMedium mCard;
        public CtrlTeamCardDetail mCardDetail;
        private CtrlCardDetailDesc mDetailDesc;

        public DlgCardDetailMax(long cardsrl, Dictionary<long, CSNetBase.CardInfo> cardInven)
        {
            Load("WindowLayouts/CardDetailMax");

            mRect.width = UnityEngine.Screen.width;
            mRect.height = UnityEngine.Screen.height;

            // An unknown serial leaves a full-screen window with no children, which still reports
            // clicks.
            if (!cardInven.ContainsKey(cardsrl))
            {
                return;
            }
            CSNetBase.CardInfo data = cardInven[cardsrl];
            CardBase cardData = MLDB.Instance.GetCardBase(data.nCardID);
            if (data != null && cardData != null)
            {
                mCard = new CtrlCardMedium();
                mCard.Scale(2f);
                mChildren.Add(mCard);

                mCardDetail = new CtrlTeamCardDetail();
                mChildren.Add(mCardDetail);

                mDetailDesc = new CtrlCardDetailDesc();
                mChildren.Add(mDetailDesc);

                // The card and the detail column are centered together as one row, with a scaled
                // 40-unit gap between them; the card is also centered vertically.
                mCard.mRect.x = (UnityEngine.Screen.width - mCard.mRect.width - GetScreenScale(40f) - mCardDetail.mRect.width)/2;
                mCard.mRect.y = (UnityEngine.Screen.height - mCard.mRect.height)/2;

                mCardDetail.mRect.x = mCard.mRect.x + mCard.mRect.width + GetScreenScale(40f);
                // The detail panel and the description are centered vertically as one stack with a
                // 5-unit gap, and the description sits right under the panel.
                mCardDetail.mRect.y = (UnityEngine.Screen.height - mCardDetail.mRect.height - mDetailDesc.mRect.height - GetScreenScale(5f))/2;

                mDetailDesc.mRect.x = mCard.mRect.x + mCard.mRect.width + GetScreenScale(40f);
                mDetailDesc.mRect.y = mCardDetail.mRect.y + mCardDetail.mRect.height + GetScreenScale(5f);

                mCard.ResetInfo(data);
                mCardDetail.SetData(data);
                mDetailDesc.SetDesc(cardData.Desc);

            }
            SetScreenPos(Vector3.zero);
        }

        /// <summary>
        /// Uses the same layout for a card known only by ID, filled from base data instead of an
        /// owned instance.
        /// </summary>
        public DlgCardDetailMax(uint cardid)
        {
            Load("WindowLayouts/CardDetailMax");

            mRect.width = UnityEngine.Screen.width;
            mRect.height = UnityEngine.Screen.height;
            
            CardBase cardData = MLDB.Instance.GetCardBase(cardid);
            if ( cardData != null)
            {
                mCard = new CtrlCardMedium();
                mCard.Scale(2f);
                mChildren.Add(mCard);

                mCardDetail = new CtrlTeamCardDetail();
                mChildren.Add(mCardDetail);

                mDetailDesc = new CtrlCardDetailDesc();
                mChildren.Add(mDetailDesc);

                mCard.mRect.x = (UnityEngine.Screen.width - mCard.mRect.width - GetScreenScale(40f) - mCardDetail.mRect.width) / 2;
                mCard.mRect.y = (UnityEngine.Screen.height - mCard.mRect.height) / 2;

                mCardDetail.mRect.x = mCard.mRect.x + mCard.mRect.width + GetScreenScale(40f);
                mCardDetail.mRect.y = (UnityEngine.Screen.height - mCardDetail.mRect.height - mDetailDesc.mRect.height - GetScreenScale(5f)) / 2;

                mDetailDesc.mRect.x = mCard.mRect.x + mCard.mRect.width + GetScreenScale(40f);
                mDetailDesc.mRect.y = mCardDetail.mRect.y + mCardDetail.mRect.height + GetScreenScale(5f);

                mCard.ResetBaseData(cardData);
                mCardDetail.SetData(cardData);
                mDetailDesc.SetDesc(cardData.Desc);
            }
            SetScreenPos(Vector3.zero);
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                // Reports the click with zero as its value, since this window carries no item.
                mCallback.OnClicked(mWinName, 0L);
            }
        }
    }
}
