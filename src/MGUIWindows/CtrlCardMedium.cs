/*
 * Builds card thumbnails in two sizes, along with the star row and stat panel they contain. Each
 * control loads a layout, and the Create* overrides turn named layout children into typed fields;
 * a field stays null if the layout never supplies its name. ResetInfo looks a card up by ID,
 * passes it through ResetBaseData to set stars, icon, border and background, and then writes the
 * level. Clear returns a control to an empty-slot look with a fixed default background. Scale
 * multiplies the stored rects in place, so repeated calls compound.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MGUIElements;
using CSNetBase;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlMainCardStarList : MWinGroup
    {
        int mStar;
        /// <summary>
        /// Filled in the order the layout asks for star1..star5 images, so list position, not the
        /// digit in the name, decides which stars SetStar shows first.
        /// </summary>
        List<MWinImage> mStarList = new List<MWinImage>();

        public CtrlMainCardStarList()
        {
        }

        /// <summary>
        /// Shows the first star images in list order and hides the rest; a count above the list
        /// size shows them all. Example: with five images, SetStar(3) shows indices 0 to 2 and
        /// hides 3 and 4, and SetStar(0) hides every star.
        /// </summary>
        public void SetStar(int star)
        {
            mStar = star;
            for(int i=0;i<mStar&&i<mStarList.Count;i++)
            {
                mStarList[i].Show(true);
            }
            for (int i = mStar; i < mStarList.Count;i++ )
            {
                mStarList[i].Show(false);
            }
        }

        public override MWindow CreateImage(string winName)
        {
            // Only the names star1 to star5 are captured here; anything else, star6 included, goes
            // to the base factory and is not counted as a star.
            for (int i = 1; i <= 5; ++i)
            {
                if (winName == "star" + i.ToString())
                {
                    MWinImage star = new MWinImage();
                    mStarList.Add(star);
                    return star;
                }
            }
            return base.CreateImage(winName);
        }

        /// <summary>
        /// Scales this group's rect and each star's rect in place, positions included, so repeated
        /// calls compound: an x of 10 becomes 15 at scale 1.5 and 7.5 after a further 0.5.
        /// </summary>
        public void Scale(float scale)
        {
            mRect.x *= scale;
            mRect.y *= scale;
            mRect.width *= scale;
            mRect.height *= scale;
            foreach (MWinImage star in mStarList)
            {
                star.mRect.x *= scale;
                star.mRect.y *= scale;
                star.mRect.width *= scale;
                star.mRect.height *= scale;
            }
        }
    }

    /// <summary>
    /// Panel of four stat labels. SetData dereferences each label field without a check, so the
    /// layout must supply txtHP, txtAtk, txtDef and txtLeadership, or a NullReferenceException
    /// follows.
    /// </summary>
    public class CtrlCardMediumDetail : MWinGroup
    {
        private MWinLabel mTxtHP;
        private MWinLabel mTxtAtk;
        private MWinLabel mTxtDef;
        private MWinLabel mTxtLeadership;

        public CtrlCardMediumDetail()
        {
        }


        public void SetData(uint nHP, uint nAtk, uint nDef, uint nLeadership)
        {
            // Each line is the localized caption looked up by key, then six spaces, then the
            // number in decimal; an HP of 120 shows as the HP caption followed by "      120".
            string str = MLDB.Instance.GetString("CardDetail_HP") + "      " + nHP.ToString();
            mTxtHP.SetText(str);

            str = MLDB.Instance.GetString("CardDetail_Atk") + "      " + nAtk.ToString();
            mTxtAtk.SetText(str);

            str = MLDB.Instance.GetString("CardDetail_Def") + "      " + nDef.ToString();
            mTxtDef.SetText(str);

            str = MLDB.Instance.GetString("CardDetail_Leadership") + "      " + nLeadership.ToString();
            mTxtLeadership.SetText(str);
        }

        /// <summary>
        /// Binds layout names to label fields. If a name appeared twice, the field would point at
        /// the last label made.
        /// </summary>
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtHP")
            {
                mTxtHP = new MWinLabel();
                return mTxtHP;
            }
            else if (winName == "txtAtk")
            {
                mTxtAtk = new MWinLabel();
                return mTxtAtk;
            }
            else if (winName == "txtDef")
            {
                mTxtDef = new MWinLabel();
                return mTxtDef;
            }
            else if (winName == "txtLeadership")
            {
                mTxtLeadership = new MWinLabel();
                return mTxtLeadership;
            }
            return base.CreateLabel(winName);
        }
    }


    /// <summary>
    /// Large card face made of an icon, an element badge, a border, a star row, a level label, and
    /// a stat panel that replaces the level label while shown.
    /// </summary>
    public class CtrlCardMedium : MWindowGameCtrl
    {
        CardBase mCardBase;
        /// <summary>
        /// Reads mCardBase without a null check, so it throws before the first ResetBaseData or
        /// successful ResetInfo. Clear does not reset mCardBase, so afterwards this still returns
        /// the last card's ID.
        /// </summary>
        public uint CardID
        {
            get { return mCardBase.ID; }
        }

        CtrlMainCardStarList mStarlist;
        MWinImage mCardIcon;
        MWinImage mCardElement;
        MWinImage mCardBorder;
        CtrlCardMediumDetail mDetails;
        MTeamStatusLabel mtxtLv;

        public CtrlCardMedium()
        {
            // Load has to build the Details group through CreateGroup, because mDetails is
            // assigned only there and is used on the next line.
            Load("WindowLayouts/CardMedium");

            mDetails.Show(false);
        }



        /// <summary>
        /// Sets the star count from Rank and the icon from the big art. ResetInfo calls this first
        /// and then fills the level text that this method blanks.
        /// </summary>
        public void ResetBaseData(CardBase card)
        {
            mCardBase = card;
            mStarlist.SetStar((int)mCardBase.Rank);
            mCardIcon.InitImage(mCardBase.BigGroup, mCardBase.BigElement);
            mCardIcon.Show(true);

            string lElementGroup = string.Empty;
            string lElement = string.Empty;
            // The element art is resolved through MGUIManager into the two ref strings. The badge
            // is shown only when both come back non-empty; otherwise it is hidden.
            MGUIManager.Instance.GetLCardElement(mCardBase.Element, ref lElementGroup, ref lElement);
            if (lElementGroup != string.Empty && lElement != string.Empty)
            {
                mCardElement.InitImage(lElementGroup, lElement);
                mCardElement.Show(true);
            } 
            else
            {
                mCardElement.Show(false);
            }

            string lBorderGroup = string.Empty;
            string lBorder = string.Empty;
            // Unlike the element badge, the border is initialised and shown whatever the lookup
            // returns.
            MGUIManager.Instance.GetLCardBorder(mCardBase.Border, ref lBorderGroup, ref lBorder);
            mCardBorder.InitImage(lBorderGroup, lBorder);
            mCardBorder.Show(true);

            // The control's own background changes only when the card names both a big background
            // group and an element; otherwise the previous background, for example Clear's
            // default, stays.
            if (mCardBase.BigBG != string.Empty && mCardBase.BGElement != string.Empty)
            {
                mTexturePath.Group = mCardBase.BigBG;
                mTexturePath.Element = mCardBase.BGElement;
                UpdateImageDisplay();
            }

            // The stat panel is hidden and the level text blanked, but the label keeps its current
            // visibility.
            mDetails.Show(false);
            mtxtLv.SetText(string.Empty);
        }

        /// <summary>
        /// Shows the level label, which ShowDetail hides again.
        /// </summary>
        public void SetCardLv(uint nLv)
        {
            mtxtLv.SetText(nLv.ToString());
            mtxtLv.Show(true);
        }

        public void SetCardColor(Color c)
        {
            mCardIcon.SetImageColor(c);
        }

        public void ShowStar(bool bShow)
        {
            mStarlist.Show(bShow);
        }

        /// <summary>
        /// An unknown card ID leaves the control unchanged, still showing whatever was there
        /// before. The level is computed by MLDB from the card's growth type and total experience,
        /// not read from info.
        /// </summary>
        public void ResetInfo(CardInfo info)
        {
            CardBase lCardBase = MLDB.Instance.GetCardBase(info.nCardID);
            if (lCardBase != null)
            {
                ResetBaseData(lCardBase);
                uint lCardLv = MLDB.Instance.GetCardLv((uint)lCardBase.GrownType, info.nExpAll);
                mtxtLv.SetText(lCardLv.ToString());
                mtxtLv.Show(true);
            }
        }

        public void ShowDetail(CardInfo info)
        {
            // HP, attack and defence come from info, but leadership comes from the card last
            // passed to ResetBaseData, so that must be the same card. The level label is hidden
            // while the stats show.
            mDetails.SetData(info.nHP, info.nAtk, info.nDef, mCardBase.Leadership);
            mDetails.Show(true);
            mtxtLv.Show(false);
        }

        /// <summary>
        /// Undoes ShowDetail and also makes the level label visible, even if Clear had hidden it.
        /// </summary>
        public void HideDetail()
        {
            mDetails.Show(false);
            mtxtLv.Show(true);
        }

        /// <summary>
        /// Sets the empty-slot look: no stars, icon, badge, stats or level. The border stays
        /// visible and the background reverts to a fixed default texture; mCardBase is kept.
        /// </summary>
        public void Clear()
        {
            mStarlist.SetStar(0);
            mCardIcon.Show(false);
            mCardElement.Show(false);
            mCardBorder.Show(true);
            mDetails.Show(false);
            mtxtLv.Show(false);

            mTexturePath.Group = "Card_Bbg01";
            mTexturePath.Element = "b1";
            UpdateImageDisplay();
        }

        /// <summary>
        /// Scales only the width and height of the control, icon and border, so their x and y stay
        /// as laid out. The element badge, stat panel and level label also have their positions
        /// scaled, and the star row scales itself. Repeated calls compound.
        /// </summary>
        public void Scale(float scale)
        {
            mRect.width *= scale;
            mRect.height *= scale;
            mCardIcon.mRect.width *= scale;
            mCardIcon.mRect.height *= scale;
            mCardElement.mRect.x *= scale;
            mCardElement.mRect.y *= scale;
            mCardElement.mRect.width *= scale;
            mCardElement.mRect.height *= scale;
            mCardBorder.mRect.width *= scale;
            mCardBorder.mRect.height *= scale;
            mDetails.mRect.x *= scale;
            mDetails.mRect.y *= scale;
            mDetails.mRect.width *= scale;
            mDetails.mRect.height *= scale;
            mStarlist.Scale(scale);
            mtxtLv.mRect.x *= scale;
            mtxtLv.mRect.y *= scale;
            mtxtLv.mRect.width *= scale;
            mtxtLv.mRect.height *= scale;
        }

        /// <summary>
        /// Layout names not listed here fall through to the base factory and get no field.
        /// </summary>
        public override MWindow  CreateGroup(string winName)
        {
            if (winName == "StarList")
            {
                mStarlist = new CtrlMainCardStarList();
                return mStarlist;
            }
            else if (winName == "Details")
            {
                mDetails = new CtrlCardMediumDetail();
                return mDetails;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CardIcon")
            {
                mCardIcon = new MWinImage();
                return mCardIcon;
            }
            else if (winName == "CardBorder")
            {
                mCardBorder = new MWinImage();
                return mCardBorder;
            }
            else if (winName == "CardElement")
            {
                mCardElement = new MWinImage();
                return mCardElement;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtLv")
            {
                mtxtLv = new MTeamStatusLabel();
                return mtxtLv;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// Small card face that follows the same flow as CtrlCardMedium but has no stat panel, and uses
    /// the small icon and small-border art.
    /// </summary>
    public class CtrlCardSmall : MWindowGameCtrl
    {
        CardBase mCardBase;
        public uint CardID
        {
            get { return mCardBase.ID; }
        }

        /// <summary>
        /// Unlike CardID, this checks for a missing card and returns an empty string before any
        /// card is set.
        /// </summary>
        public string CardName
        {
            get
            {
                if (mCardBase != null)
                {
                    return mCardBase.Name;
                }
                return string.Empty;
            }
        }

        CtrlMainCardStarList mStarlist;
        MWinImage mCardIcon;
        MWinImage mCardElement;
        MWinImage mCardBorder;
        MSmallTeamStatusLabel mtxtLv;

        public CtrlCardSmall()
        {
            Load("WindowLayouts/CardSmall");
        }

        /// <summary>
        /// Uses the small icon and GetSCardBorder art, and ends by showing the icon and border,
        /// which undoes Clear hiding them. The element image is not touched here.
        /// </summary>
        public void ResetBaseData(CardBase card)
        {
            mCardBase = card;
            mStarlist.SetStar((int)mCardBase.Rank);
            mCardIcon.InitImage(mCardBase.IconGroup, mCardBase.IconElement);

            string lBorderGroup = string.Empty;
            string lBorder = string.Empty;
            MGUIManager.Instance.GetSCardBorder(mCardBase.Border, ref lBorderGroup, ref lBorder);
            mCardBorder.InitImage(lBorderGroup, lBorder);

            // The background switches only when both SmBG and SmBGElement are non-empty.
            if (mCardBase.SmBG != string.Empty && mCardBase.SmBGElement != string.Empty)
            {
                mTexturePath.Group = mCardBase.SmBG;
                mTexturePath.Element = mCardBase.SmBGElement;
                UpdateImageDisplay();
            }

            mCardIcon.Show(true);
            mCardBorder.Show(true);
        }

        /// <summary>
        /// A null info clears the slot, while an unknown card ID leaves it as it was. The level is
        /// derived the same way as in CtrlCardMedium.
        /// </summary>
        public virtual void ResetInfo(CardInfo info)
        {
            if (info == null)
            {
                Clear();
                return;
            }
            CardBase lCardBase = MLDB.Instance.GetCardBase(info.nCardID);
            if (lCardBase != null)
            {
                ResetBaseData(lCardBase);
                uint lCardLv = MLDB.Instance.GetCardLv((uint)lCardBase.GrownType, info.nExpAll);
                mtxtLv.SetText(lCardLv.ToString());
                mtxtLv.Show(true);
            }
        }

        /// <summary>
        /// Differs from CtrlCardMedium.Clear in also hiding the border, and it uses its own default
        /// background.
        /// </summary>
        public void Clear()
        {
            mStarlist.SetStar(0);
            mCardIcon.Show(false);
            mCardBorder.Show(false);
            mtxtLv.Show(false);

            mTexturePath.Group = "Card_Sbg01";
            mTexturePath.Element = "s1";
            UpdateImageDisplay();
        }

        /// <summary>
        /// Scales the width and height of the control, icon and border only, but the full rect of
        /// the level label and star row. Repeated calls compound.
        /// </summary>
        public void Scale(float scale)
        {
            mRect.width *= scale;
            mRect.height *= scale;
            mCardIcon.mRect.width *= scale;
            mCardIcon.mRect.height *= scale;
            mCardBorder.mRect.width *= scale;
            mCardBorder.mRect.height *= scale;
            mStarlist.Scale(scale);
            mtxtLv.mRect.x *= scale;
            mtxtLv.mRect.y *= scale;
            mtxtLv.mRect.width *= scale;
            mtxtLv.mRect.height *= scale;
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "StarList")
            {
                mStarlist = new CtrlMainCardStarList();
                return mStarlist;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CardIcon")
            {
                mCardIcon = new MWinImage();
                return mCardIcon;
            }
            else if (winName == "CardBorder")
            {
                mCardBorder = new MWinImage();
                return mCardBorder;
            }
            else if (winName == "CardElement")
            {
                mCardElement = new MWinImage();
                return mCardElement;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtLv")
            {
                mtxtLv = new MSmallTeamStatusLabel();
                return mtxtLv;
            }
            return base.CreateLabel(winName);
        }
    }
}
