/*
 * Renders one inventory card from a sprite layout: a background, a portrait icon, a row of rarity
 * stars, a border, an element badge, right-aligned level digits, and status badges for quest, PK,
 * selection and team slot. CreateChild keeps the layout's named children in typed fields.
 * ResetData then fills those fields, either from a card serial looked up in MSceneData or from a
 * CardBase passed in directly. Both ResetData overloads end by hiding every status badge, so
 * callers set the quest, PK, selection and slot state afterwards. Level digits are extra child
 * sprites that are torn down before each rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGameDefines;

public class InventoryCard : GameSpriteGroup
{
    public InventoryCard()
    {
        Load("WindowLayouts/Sprite_InvenCard");
    }
    public uint CardID {get { return mCardBase.ID;}}
    public long CardSRL {get{return mSRL;}}
    public float Width { get { if (mSprite != null) return mSprite.Size.width; else return 0; } }
    public float Height { get {if (mSprite != null) return mSprite.Size.height;else return 0;} }

    /// <summary>
    /// Clears the card to an empty slot. ResetData(0) records serial 0, so CardSRL reads 0 until
    /// the next reset. Then the group, border and stars are hidden.
    /// </summary>
    public void HideAll()
    {
        Show(false);
        ResetData(0);
        mCardBorder.Show(false);
        mStarList.SetStar(0);
    }
    /// <summary>
    /// Only slots 1 to 5 have a badge. The element name is built from the slot number, e.g. slot 3
    /// gives "operater_card_team_3" in the GUI_MainMenu group. Zero or anything above 5 hides the
    /// badge.
    /// </summary>
    public void ShowIdx(uint idx)
    {
        if (idx > 0 && idx <= 5)
        {
            string strCommon = "operater_card_team_" + idx.ToString();
            mStatusIdx.mSprite.SetSpriteTexture("GUI_MainMenu", strCommon);
            mStatusIdx.Show(true);
        }
        else
        {
            mStatusIdx.Show(false);
        }
    }
    public void SetInQuest(bool bShow)
    {
        mStatusQuest.Show(bShow);
    }
    public void SetInPK(bool bShow)
    {
        mStatusPK.Show(bShow);
    }
    /// <summary>
    /// Each digit sprite is removed from mChildren before CleanUp, so the group no longer holds it.
    /// Clearing mLvTxt afterwards leaves the list ready for the next InitCardLv.
    /// </summary>
    private void HideCardLv()
    {
        foreach (SpriteGroup lvSprite in mLvTxt)
        {
            mChildren.Remove(lvSprite);
            lvSprite.CleanUp();
        }
        mLvTxt.Clear();
    }
    /// <summary>
    /// Draws the level as one sprite per glyph, right-aligned so the last glyph ends 145 design
    /// units from the card's left edge, with the row 175 units down from the top. The first loop
    /// subtracts every glyph width from startX to find where the row begins. For example, two
    /// 12-pixel glyphs start at 145·s − 24. Old digits are removed first, so repeated calls don't
    /// stack.
    /// </summary>
    private void InitCardLv(uint nLv)
    {
        float startX = GetScreenScale(145);
        float startY = GetScreenScale(175);

        HideCardLv();
        MFontDisplay display = new MFontDisplay();
        MGUIManager.Instance.GetImageFont("sm", nLv.ToString(), GetScreenScale(1), ref display);

        foreach (MImageDisplay image in display.listElement)
        {
            startX -= image.pixelSize.x;
        }

        foreach (MImageDisplay image in display.listElement)
        {
            SpriteGroup lvSprite = new SpriteGroup();
            // Each glyph gets its own instance of the blank sprite prefab, parented under this
            // card's transform so it moves with the card.
            lvSprite.mGObject = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity) as GameObject;
            if (lvSprite.mGObject != null)
            {
                lvSprite.mSprite = lvSprite.mGObject.GetComponent<EffectSprite>();
                if (lvSprite.mSprite != null)
                {
                    Vector3 imageSize = new Vector3(image.pixelSize.x, image.pixelSize.y, 0);
                    lvSprite.mSprite.InitSprite(null, imageSize);
                    lvSprite.mSprite.SetSpriteTexture(image);
                    lvSprite.mGObject.transform.parent = mGObject.transform;
                    // Converts top-left design offsets into a position relative to the card's
                    // center: x shifts left by half the card width, y flips sign, and half the
                    // glyph size is added to each term to reach the glyph's center. Depth is 0.1
                    // below mDepth.
                    lvSprite.mGObject.transform.localPosition = new Vector3(startX - mRect.width / 2 + imageSize.x / 2, mRect.height / 2 - startY - imageSize.y / 2, mDepth - 0.1f);
                    lvSprite.mSprite.SetLocal();
                    startX += imageSize.x;
                }

                // The sprite is added to both lists even when the EffectSprite component is
                // missing, so HideCardLv still cleans it up.
                mLvTxt.Add(lvSprite);
                mChildren.Add(lvSprite);
            }
        }
    }
    /// <summary>
    /// Binds the card to an inventory serial. When MSceneData has a CardBase for it, the art,
    /// stars, border and element come from that record. The background is replaced only when both
    /// BigBG and BGElement are non-empty; otherwise the previous background stays. With no record,
    /// the card shows a placeholder background, zero stars and a black border, and the icon and
    /// element are hidden.
    /// </summary>
    public void ResetData(long cardSrl)
    { 
        mSRL = cardSrl;
        mCardBase = MSceneData.Instance.GetInvenCardBase(cardSrl);
        if (mCardBase != null)
        {
            if (mCardBase.BigBG != String.Empty && mCardBase.BGElement != String.Empty)
            {
                mTexPath.Group = mCardBase.BigBG;
                mTexPath.Element = mCardBase.BGElement;
                UpdateSpriteTex();
            }

            mStarList.SetStar(mCardBase.Rank);
            
            mCardIcon.mTexPath.Group = mCardBase.BigGroup;
            mCardIcon.mTexPath.Element = mCardBase.BigElement;
            mCardIcon.UpdateSpriteTex();
            mCardIcon.Show(true);
    
            MGUIManager.Instance.GetLCardBorder(mCardBase.Border,ref mCardBorder.mTexPath.Group,ref mCardBorder.mTexPath.Element);
            mCardBorder.UpdateSpriteTex();
            mCardBorder.Show(true);

            MGUIManager.Instance.GetLCardElement(mCardBase.Element,ref mCardElement.mTexPath.Group,ref mCardElement.mTexPath.Element);
            mCardElement.UpdateSpriteTex();
            mCardElement.Show(true);
        }
        else
        {
            mTexPath.Group = "Card_Bbg01";
            mTexPath.Element = "b1";
            UpdateSpriteTex();

            mStarList.SetStar(0);

            mCardIcon.Show(false);
            if (mCardBorder != null)
            {
                MGUIManager.Instance.GetLCardBorder(MGameDefines.MECardBorder.ECardBorder_Black, ref mCardBorder.mTexPath.Group, ref mCardBorder.mTexPath.Element);
                mCardBorder.UpdateSpriteTex();
            }
            mCardBorder.Show(true);
            mCardElement.Show(false);
        }

        // Every status badge is cleared here; ApplyDisplayData sets them again from its entry
        // after a reset.
        mStatusQuest.Show(false);
        mStatusPK.Show(false);
        mStatusSelected.Show(false);
        mStatusIdx.Show(false);

        // A level of 0 means no digits; any positive level rebuilds the digit sprites.
        uint nCardLv = MSceneData.Instance.GetCardLv(cardSrl);
        if (nCardLv > 0)
        {
            InitCardLv(nCardLv);
        }
        else
        {
            HideCardLv();
        }
    }
    /// <summary>
    /// Shows card data not tied to an inventory serial: mSRL is left unchanged and level digits are
    /// always removed. Unlike the serial overload, an empty background name falls back to the
    /// placeholder instead of keeping the previous background. carddata must not be null, because
    /// its fields are read unconditionally.
    /// </summary>
    public void ResetData(MGameDefines.CardBase carddata)
    {
        mCardBase = carddata;

        if (mCardBase.BigBG != String.Empty && mCardBase.BGElement != String.Empty)
        {
            mTexPath.Group = mCardBase.BigBG;
            mTexPath.Element = mCardBase.BGElement;
            UpdateSpriteTex();
        }
        else
        {
            mTexPath.Group = "Card_Bbg01";
            mTexPath.Element = "b1";
            UpdateSpriteTex();
        }

        mStarList.SetStar(mCardBase.Rank);

        mCardIcon.mTexPath.Group = mCardBase.BigGroup;
        mCardIcon.mTexPath.Element = mCardBase.BigElement;
        mCardIcon.UpdateSpriteTex();
        mCardIcon.Show(true);

        MGUIManager.Instance.GetLCardBorder(mCardBase.Border, ref mCardBorder.mTexPath.Group, ref mCardBorder.mTexPath.Element);
        mCardBorder.UpdateSpriteTex();
        mCardBorder.Show(true);

        MGUIManager.Instance.GetLCardElement(mCardBase.Element, ref mCardElement.mTexPath.Group, ref mCardElement.mTexPath.Element);
        mCardElement.UpdateSpriteTex();
        mCardElement.Show(true);

        mStatusQuest.Show(false);
        mStatusPK.Show(false);
        mStatusSelected.Show(false);
        mStatusIdx.Show(false);
        HideCardLv();
    }
    public void SetSelected(bool bSel)
    {
        if(bSel)
        {
            mStatusSelected.Show(true);
        }
        else
        {
            mStatusSelected.Show(false);
        }
        mbSelected = bSel;
    }
   
    /// <summary>
    /// Creates the child for a given layout name. The eight names recognized here become a star
    /// list for StarList or plain SpriteGroups otherwise, and each is kept in a field so the other
    /// methods can reach it. Any other name is handed to the base class.
    /// </summary>
    public override SpriteGroup CreateChild(string sName)
    {
        if (sName == "StarList")
        {
            mStarList = new InventoryCardStarList();
            return mStarList;
        }
        else if (sName == "CardIcon")
        {
            mCardIcon = new SpriteGroup();
            return mCardIcon;
        }
        else if (sName == "CardElement")
        {
            mCardElement = new SpriteGroup();
            return mCardElement;
        }
        else if (sName == "CardBorder")
        {
            mCardBorder = new SpriteGroup();
            return mCardBorder;
        }
        else if (sName == "StatusQuest")
        {
            mStatusQuest = new SpriteGroup();
            return mStatusQuest;
        }
        else if (sName == "StatusPK")
        {
            mStatusPK = new SpriteGroup();
            return mStatusPK;
        }
        else if (sName == "StatusIdx")
        {
            mStatusIdx = new SpriteGroup();
            return mStatusIdx;
        }
        else if (sName == "StatusSelected")
        {
            mStatusSelected = new SpriteGroup();
            return mStatusSelected;
        }
        
        return base.CreateChild(sName);
    }

    private InventoryCardStarList mStarList;
    private SpriteGroup mCardBorder;
    private SpriteGroup mStatusQuest;
    private SpriteGroup mStatusPK;
    private SpriteGroup mStatusSelected;
    private SpriteGroup mStatusIdx;
    private SpriteGroup mCardIcon;
    private SpriteGroup mCardElement;
    /// <summary>
    /// Per-glyph sprites for the current level number. This card owns them, and InitCardLv rebuilds
    /// them.
    /// </summary>
    private List<SpriteGroup> mLvTxt = new List<SpriteGroup>();
    private CardBase mCardBase;
    /// <summary>
    /// Serial from the last ResetData(long). InventoryCardList compares it to decide whether a
    /// pooled card must be reloaded.
    /// </summary>
    private long mSRL;
    /// <summary>
    /// Mirrors the last value passed to SetSelected.
    /// </summary>
    public bool mbSelected;
}
