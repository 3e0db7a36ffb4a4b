/*
 * Drives a horizontally scrolling strip of inventory cards where the card at a focus point is
 * drawn large and the rest small. mDisplayDatas_Base keeps one entry per owned card, holding
 * selection and formation flags. mDisplayDatas is the filtered, sorted view whose pos_x and
 * scalefactor change during drags. Only enough InventoryCard objects to span the screen are
 * created, and ApplyDisplayData maps the view onto that pool. Drags, a decaying fling in OnUpdate
 * and a snap in FinalCardsPos move the view; filters and sorts rebuild it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders cards by Element with larger values first, since left &lt; right returns 1. A card whose
/// CardBase can't be found compares equal to everything.
/// </summary>
public class CardElementComparer : IComparer<InvenCardDisplayData>
{
    public int Compare(InvenCardDisplayData left, InvenCardDisplayData right)
    {
        MGameDefines.CardBase leftCard = MSceneData.Instance.GetInvenCardBase(left.srl);
        MGameDefines.CardBase rightCard = MSceneData.Instance.GetInvenCardBase(right.srl);

        if (leftCard != null && rightCard != null)
        {
            if (leftCard.Element < rightCard.Element)
                return 1;
            else if (leftCard.Element > rightCard.Element)
                return -1;
        }

        return 0;
    }
}
/// <summary>
/// Same descending pattern as CardElementComparer, keyed on Leadership.
/// </summary>
public class CardLeadershipComparer : IComparer<InvenCardDisplayData>
{
    public int Compare(InvenCardDisplayData left, InvenCardDisplayData right)
    {
        MGameDefines.CardBase leftCard = MSceneData.Instance.GetInvenCardBase(left.srl);
        MGameDefines.CardBase rightCard = MSceneData.Instance.GetInvenCardBase(right.srl);

        if (leftCard != null && rightCard != null)
        {
            if (leftCard.Leadership < rightCard.Leadership)
                return 1;
            else if (leftCard.Leadership > rightCard.Leadership)
                return -1;
        }

        return 0;
    }
}
/// <summary>
/// Orders by level from MSceneData.GetCardLv, highest first; e.g. levels 3, 10, 7 sort to 10, 7, 3.
/// </summary>
public class CardLvComparer : IComparer<InvenCardDisplayData>
{
    public int Compare(InvenCardDisplayData left, InvenCardDisplayData right)
    {
        uint lvLeft = MSceneData.Instance.GetCardLv(left.srl);
        uint lvRight = MSceneData.Instance.GetCardLv(right.srl);

        if (lvLeft < lvRight)
        {
            return 1;
        }
        else if (lvLeft > lvRight)
        {
            return -1;
        }
        return 0;
    }
}

public class InventoryCardList
{
    /// <summary>
    /// EStarBelow3 matches Rank 0 to 2. EStarAll applies no rank test, so it also keeps cards that
    /// have no CardBase.
    /// </summary>
    public enum EStarFilter
    {
        EStarAll = 0,
        EStar5,
        EStar4,
        EStar3,
        EStarBelow3
    };

    public enum ESortOrder
    {
        ESortByElement = 0,
        ESortByLeadership,
        ESortByCardLv
    };

    /// <summary>
    /// None is idle and InputMove is an active drag. SlowDown runs after release: OnUpdate keeps
    /// moving the list with decaying velocity until FinalCardsPos snaps it and returns the state to
    /// None.
    /// </summary>
    public enum EAnimState
    {
        EAnim_None = 0,
        EAnim_InputMove,
        EAnim_SlowDown
    };

    /// <summary>
    /// Scale factors are card widths over the 150-unit base, so the screen scale cancels: small is
    /// 105/150 = 0.7 and focus is 240/150 = 1.6. Every serial gets a display entry, but a pooled
    /// card is appended only while x stays within Screen.width plus one small width. At 960 pixels
    /// wide, x starts at 281 and steps by 115, stopping once it passes 1065. The initial level sort
    /// then lays out the focus.
    /// </summary>
    public InventoryCardList(List<long> listCardSrls)
    {
        mSmallScale = new Vector2(mSmallCardWidth / mCardBaseWidth, mSmallCardWidth / mCardBaseWidth);
        mFocusScale = new Vector2(mBigCardWidth / mCardBaseWidth, mBigCardWidth / mCardBaseWidth);

        mlistCardSrls = listCardSrls;
        mDisplayDatas_Base = new InvenCardDisplayData[mlistCardSrls.Count];
        float startX = mFocusX;
        int nIdx = 0;
        foreach (long cardsrl in mlistCardSrls)
        {
            mDisplayDatas_Base[nIdx].srl = cardsrl;
            mDisplayDatas_Base[nIdx].scalefactor = mSmallScale;
            mDisplayDatas_Base[nIdx].pos_x = startX;
            mDisplayDatas_Base[nIdx].in_pk = false;
            mDisplayDatas_Base[nIdx].in_quest = false;
            mDisplayDatas_Base[nIdx].bselected = false;
            mDisplayDatas_Base[nIdx].formation_idx = 0;
            nIdx++;
            
            startX += mSmallCardWidth + mCardPadding;
            if (startX > (Screen.width + mSmallCardWidth))
                continue;
            AppendCard(cardsrl, startX);
        }

        // The view starts as a copy of the base array. SelectCard, UpdateIdx and
        // UpdateFormationStatus write to both arrays separately to keep them in step.
        mDisplayDatas = new InvenCardDisplayData[mDisplayDatas_Base.Length];
        Array.Copy(mDisplayDatas_Base, mDisplayDatas, mDisplayDatas_Base.Length);
        ApplySortOrder(mCurOrder, true);
    }
    private List<InventoryCard> mCards = new List<InventoryCard>();

    public EStarFilter CurFilter { get { return mCurFilter; } }
    public ESortOrder CurOrder { get { return mCurOrder; } }

    /// <summary>
    /// Sizes are in a 960-wide design space scaled by GetScreenScale. Heights keep a 150:200
    /// aspect, so the small card is 140 units tall and the big card 320.
    /// </summary>
    private float mFocusX { get { return GetScreenScale(166); } }
    private float mFocusRange { get { return GetScreenScale(140); } }

    private float mSmallCardWidth { get { return GetScreenScale(105); } }
    private float mBigCardWidth { get { return GetScreenScale(240); } }
    public float mBottomMargin { get { return GetScreenScale(5); } }

    public float mBigCardHeight { get { return mBigCardWidth * 200.0f / 150.0f; } }
    public float mSmallCardHeight { get { return mSmallCardWidth * 200.0f / 150.0f; } }

    private float mCardPadding { get { return GetScreenScale(10); } }
    private float mCardBaseWidth { get { return GetScreenScale(150); } }

    /// <summary>
    /// Scales linearly by screen width only; at 1920 pixels wide, 105 becomes 210. Derived classes
    /// may override this rule.
    /// </summary>
    protected virtual float GetScreenScale(float designSize)
    {
        float scale = Screen.width / 960.0f;
        return designSize * scale;
    }
    private EStarFilter mCurFilter;
    private ESortOrder mCurOrder = ESortOrder.ESortByCardLv;
    private Vector2 mSmallScale;
    private Vector2 mFocusScale;
    /// <summary>
    /// Positions are card centers: x is startX plus half the scaled width, and y puts the bottom
    /// edge mBottomMargin above 0.
    /// </summary>
    protected void AppendCard(long cardsrl, float startX)
    {
        InventoryCard card = new InventoryCard();
        card.ResetData(cardsrl);
        card.mSprite.SetScale(mSmallScale);
        float height = card.mSprite.Size.height;
        float width = card.mSprite.Size.width;
        card.SetPos(new Vector3(startX + width / 2, height / 2 + mBottomMargin, 0));
        mCards.Add(card);
    }
    private InvenCardDisplayData[] mDisplayDatas_Base;
    private InvenCardDisplayData[] mDisplayDatas;
    List<long> mlistCardSrls;

    /// <summary>
    /// Counts ApplyDisplayData passes that reloaded at least one pooled card. bNeedPurge turns true
    /// after the third such pass, and Purged resets the count.
    /// </summary>
    UInt32 mnPurgeCnt;
    public bool bNeedPurge { get { return mnPurgeCnt > 2; } }
    public void Purged()
    {
        mnPurgeCnt = 0;
    }
    /// <summary>
    /// Maps the view onto the pooled cards in order. An entry with serial 0 ends the walk, and
    /// entries left of x = 0 are skipped, so pooled card 0 shows the first entry that is not
    /// off-screen to the left. Entries past the pool size get no card, and leftover pooled cards
    /// are emptied and hidden.
    /// </summary>
    protected void ApplyDisplayData()
    {
        int nIdx = 0;
        bool bUpdated = false;
        if (mDisplayDatas != null)
        {
            foreach (InvenCardDisplayData data in mDisplayDatas)
            {
                if (data.srl == 0)
                    break;
                if (data.pos_x < 0)
                    continue;
                if (nIdx < mCards.Count)
                {
                    // ResetData runs only when the pooled card holds a different serial. It clears
                    // every badge, and the lines below set them again from the entry.
                    if (data.srl != mCards[nIdx].CardSRL)
                    {
                        mCards[nIdx].ResetData(data.srl);
                        bUpdated = true;
                    }
                    mCards[nIdx].mSprite.SetScale(data.scalefactor);
                    // Height is read after scaling, which keeps the bottom edge at mBottomMargin.
                    mCards[nIdx].SetPos(new Vector3(data.pos_x, mCards[nIdx].mSprite.Size.height / 2 + mBottomMargin, 0));
                    mCards[nIdx].SetInQuest(data.in_quest);
                    mCards[nIdx].SetInPK(data.in_pk);
                    mCards[nIdx].SetSelected(data.bselected);
                    mCards[nIdx].ShowIdx(data.formation_idx);
                    mCards[nIdx].Show(true);
                    nIdx++;
                }
            }
        }
        
        for (int i = nIdx; i < mCards.Count; i++)
        {
            mCards[i].HideAll();
        }
        if (bUpdated)
        {
            mnPurgeCnt++;
        }
    }
    public void CleanUp()
    {
       foreach(InventoryCard card in mCards)
       {
           card.CleanUp();          
       }
       mCards.Clear();
    }
    public void HideAll()
    {
        for (int i = 0; i < mCards.Count; i++)
        {
            mCards[i].HideAll();
        }
    }
    public void ShowAll()
    {
        MoveCardList(0, Vector3.zero);
    }
    /// <summary>
    /// Returns the stored entry for a serial together with its selection and formation flags. An
    /// unknown serial yields a default entry; its serial of 0 makes ApplyDisplayData stop there.
    /// </summary>
    public InvenCardDisplayData GetBackupDisplayData(long cardsrl)
    {
        foreach (InvenCardDisplayData data in mDisplayDatas_Base)
        {
            if (data.srl == cardsrl)
                return data;
        }
        return new InvenCardDisplayData();
    }
    /// <summary>
    /// Builds a new view for the given serials from their base entries. The pos_x set here is
    /// provisional spacing, which ApplySortOrder's layout replaces.
    /// </summary>
    protected void ReSetDisplayData(List<long> listCardsrl)
    {
        float startX = mFocusX;
        Int32 idx = 0;
        InvenCardDisplayData[] dataArray = new InvenCardDisplayData[listCardsrl.Count];
        foreach (long cardsrl in listCardsrl)
        {
            dataArray[idx] = GetBackupDisplayData(cardsrl);
            dataArray[idx].pos_x = startX;
            startX += mSmallCardWidth + mCardPadding;
            idx++;
        }
        mDisplayDatas = dataArray;
    }
    /// <summary>
    /// Standard layout after a sort: entry 0 becomes the focused big card centered at mFocusX, and
    /// the rest follow as small cards. In design units, the first small center is 166 + 120 + 10 +
    /// 52.5 = 348.5, and each next one is 115 further. This also records the focused serial and
    /// stops any fling.
    /// </summary>
    protected void ReSetDisplayDataPos()
    {
        if (mDisplayDatas == null || mDisplayDatas.Length == 0)
            return;

        float startX = mFocusX;
        mDisplayDatas[0].pos_x = startX;
        mDisplayDatas[0].scalefactor = mFocusScale;
        startX += mBigCardWidth / 2 + mCardPadding;

        mFocusedSrl = mDisplayDatas[0].srl;
        mFocuseUpdated = true;

        for (Int32 idx = 1; idx < mDisplayDatas.Length; ++idx)
        {
            mDisplayDatas[idx].pos_x = startX + mSmallCardWidth / 2;
            mDisplayDatas[idx].scalefactor = mSmallScale;
            startX += mSmallCardWidth + mCardPadding;
        }

        ApplyDisplayData();

        mCardListVel = 0;
        mAnimState = EAnimState.EAnim_None;
    }

    public bool ApplyFilter(EStarFilter filter)
    {
        return ApplyFilter(filter, false);
    }
    /// <summary>
    /// Rebuilds the view from the full serial list; unless bForce is set, asking for the current
    /// filter does nothing. Star filters match Rank exactly (5, 4, 3) or below 3, and skip serials
    /// without a CardBase. An empty result clears the view and hides every pooled card. Otherwise
    /// the current sort is reapplied, which also moves focus to the first card.
    /// </summary>
    protected bool ApplyFilter(EStarFilter filter, bool bForce)
    {
        if (mCurFilter == filter && !bForce)
        {
            return true;
        }

        List<long> listDisplay = new List<long>();

        if (filter == EStarFilter.EStar5)
        {
            foreach (long srl in mlistCardSrls)
            {
                MGameDefines.CardBase card = MSceneData.Instance.GetInvenCardBase(srl);
                if (card != null && card.Rank == 5)
                    listDisplay.Add(srl);
            }
        }
        else if (filter == EStarFilter.EStar4)
        {
            foreach (long srl in mlistCardSrls)
            {
                MGameDefines.CardBase card = MSceneData.Instance.GetInvenCardBase(srl);
                if (card != null && card.Rank == 4)
                    listDisplay.Add(srl);
            }
        }
        else if (filter == EStarFilter.EStar3)
        {
            foreach (long srl in mlistCardSrls)
            {
                MGameDefines.CardBase card = MSceneData.Instance.GetInvenCardBase(srl);
                if (card != null && card.Rank == 3)
                    listDisplay.Add(srl);
            }
        }
        else if (filter == EStarFilter.EStarBelow3)
        {
            foreach (long srl in mlistCardSrls)
            {
                MGameDefines.CardBase card = MSceneData.Instance.GetInvenCardBase(srl);
                if (card != null && card.Rank < 3)
                    listDisplay.Add(srl);
            }
        }
        else
        {
            // Shares the constructor's list instead of copying it; ReSetDisplayData only reads it.
            listDisplay = mlistCardSrls;
        }
        mCurFilter = filter;
        if (listDisplay.Count == 0)
        {
            mDisplayDatas = null;
            ApplyDisplayData();
        }
        else
        {
            ReSetDisplayData(listDisplay);
            ApplySortOrder(mCurOrder, true);
        }
        return true;
    }
    /// <summary>
    /// Level sorting goes through a forced refilter, so the view is rebuilt from base entries
    /// before sorting. The other orders sort the current view in place and do nothing when that
    /// order is already active.
    /// </summary>
    public bool ApplySortOrder(ESortOrder order)
    {
        if (order == ESortOrder.ESortByCardLv)
        {
            mCurOrder = order;
            return ApplyFilter(mCurFilter, true);
        }
        else
        {
            return ApplySortOrder(order, false);
        }
    }
    /// <summary>
    /// Returns false only when there is no view, as after an empty filter. Array.Sort is not
    /// stable, so cards with equal keys may change relative order between sorts.
    /// </summary>
    public bool ApplySortOrder(ESortOrder order, bool bForce)
    {
        if (mDisplayDatas == null)
            return false;
        if (mCurOrder == order && !bForce)
            return true;
        if (order == ESortOrder.ESortByElement)
            Array.Sort(mDisplayDatas, new CardElementComparer());
        else if(order == ESortOrder.ESortByLeadership)
            Array.Sort(mDisplayDatas, new CardLeadershipComparer());
        else if (order == ESortOrder.ESortByCardLv)
            Array.Sort(mDisplayDatas, new CardLvComparer());
        mCurOrder = order;
        ReSetDisplayDataPos();
        return true;
    }
    /// <summary>
    /// Snaps the strip after a fling. The entry with the largest scale (the first on ties) becomes
    /// the focused card at mFocusX. The others are laid out small on both sides, starting past the
    /// big card's 120-unit half width plus padding and spaced 115 units apart. The search stops at
    /// a serial-0 entry.
    /// </summary>
    public void FinalCardsPos()
    {
        if (mDisplayDatas == null || mDisplayDatas.Length == 0)
            return;
        int nResetFromIdx = 0;
        float fMaxScale = 0;
        for (int i = 0; i < mDisplayDatas.Length; ++i)
        {
            if (mDisplayDatas[i].srl == 0)
                break;
            if (mDisplayDatas[i].scalefactor.magnitude > fMaxScale)
            {
                fMaxScale = mDisplayDatas[i].scalefactor.magnitude;
                nResetFromIdx = i;
            }
        }

        mDisplayDatas[nResetFromIdx].pos_x = mFocusX;
        mDisplayDatas[nResetFromIdx].scalefactor = mFocusScale;
        mFocusedSrl = mDisplayDatas[nResetFromIdx].srl;
        mFocuseUpdated = true;

        float crossX = mDisplayDatas[nResetFromIdx].pos_x + mBigCardWidth / 2 + mCardPadding;
        for (int i = nResetFromIdx + 1; i < mDisplayDatas.Length; ++i)
        {
            mDisplayDatas[i].scalefactor = mSmallScale;
            mDisplayDatas[i].pos_x = crossX + mSmallCardWidth / 2;
            crossX += mSmallCardWidth + mCardPadding;
        }

        crossX = mDisplayDatas[nResetFromIdx].pos_x - mBigCardWidth / 2 - mCardPadding;
        for (int i = nResetFromIdx - 1; i >= 0; --i)
        {
            mDisplayDatas[i].scalefactor = mSmallScale;
            mDisplayDatas[i].pos_x = crossX - mSmallCardWidth / 2;
            crossX -= mSmallCardWidth + mCardPadding;
        }

        ApplyDisplayData();

        mCardListVel = 0;
        mAnimState = EAnimState.EAnim_None;
    }

	/// <summary>
	/// Returns the index whose center is nearest x. Index 0 is returned when there is no view or no
	/// center lies within Screen.width of x.
	/// </summary>
	private int GetCurHoldCardIdx(float x)
    {
        int nIdx = 0;
        float minDist = Screen.width;
        if (mDisplayDatas != null)
        {
            for (int i = 0; i < mDisplayDatas.Length; ++i)
            {
                float dist = Mathf.Abs(mDisplayDatas[i].pos_x - x);
                if (dist < minDist)
                {
                    minDist = dist;
                    nIdx = i;
                }
            }
        }
        return nIdx;
    }

    /// <summary>
    /// Shifts the strip by deltaX while rescaling cards near the focus. Returns false without
    /// changes when there are fewer than two entries or the clamped move is under one pixel.
    /// </summary>
    bool MoveCardList(float deltaX,Vector3 curPos)
    {
        if (mDisplayDatas == null || mDisplayDatas.Length <= 1)
            return false;

        // Clamps the move so the first card's center never passes right of mFocusX and the last
        // card's never passes left of it. For example, a first card at 150 with deltaX 30 gets
        // deltaX 16.
        if (deltaX > 0 && mDisplayDatas[0].pos_x + deltaX > mFocusX)
            deltaX = mFocusX - mDisplayDatas[0].pos_x;

        if (deltaX < 0 && mDisplayDatas[mDisplayDatas.Length - 1].pos_x + deltaX < mFocusX)
            deltaX = mFocusX - mDisplayDatas[mDisplayDatas.Length - 1].pos_x;

        if (deltaX * deltaX < 1)
            return false;

        // The card nearest the pointer moves by exactly deltaX, and the other cards are rebuilt
        // outward from its edges.
        int nTargetCardIndex = GetCurHoldCardIdx(curPos.x);

        float crossX = mDisplayDatas[nTargetCardIndex].pos_x + deltaX;

        float dist = Mathf.Abs(crossX - mFocusX);

        Vector2 factorscale = mSmallScale;
        // Blends linearly from small to focus scale across mFocusRange. At 70 design units from
        // the focus, half the range, the scale is 0.7 + 0.5 × 0.9 = 1.15.
        if (dist < mFocusRange)
        {
            factorscale += (mFocusRange - dist) / mFocusRange * (mFocusScale - mSmallScale);
        }

        mDisplayDatas[nTargetCardIndex].scalefactor = factorscale;
        mDisplayDatas[nTargetCardIndex].pos_x = crossX;

        crossX = mDisplayDatas[nTargetCardIndex].pos_x + mCardBaseWidth * mDisplayDatas[nTargetCardIndex].scalefactor.x / 2 + mCardPadding;

        // Right neighbors use crossX as each card's left edge. fStandardX is the right edge of a
        // focused card. Within mFocusRange of it, height ramps from 140 at either end of that band
        // to 320 at fStandardX, and width is height × 150/200. For example, 70 units past it gives
        // 230 tall and 172.5 wide.
        for (int i = nTargetCardIndex + 1; i < mDisplayDatas.Length; ++i)
        {
            float scaleX = mSmallCardWidth;
            float centerX = crossX + mSmallCardWidth / 2;
            float fStandardX = mFocusX + mBigCardWidth / 2;
            if (crossX >= fStandardX && Mathf.Abs(crossX - fStandardX) < mFocusRange)
            {
                float scaleH = (mBigCardHeight - mSmallCardHeight) / mFocusRange * (fStandardX + mFocusRange - crossX) + mSmallCardHeight;
                scaleX = scaleH * 150 / 200;
                centerX = crossX + scaleX / 2;
            }
            else if (crossX < fStandardX && Mathf.Abs(crossX - fStandardX) < mFocusRange)
            {
                float scaleH = (mBigCardHeight - mSmallCardHeight) / mFocusRange * (mFocusRange - fStandardX + crossX) + mSmallCardHeight;
                scaleX = scaleH * 150 / 200;
                centerX = crossX + scaleX / 2;
            }

            mDisplayDatas[i].scalefactor = new Vector2(scaleX / mCardBaseWidth, scaleX / mCardBaseWidth);
            mDisplayDatas[i].pos_x = centerX;
            crossX = centerX + scaleX / 2 + mCardPadding;
        }

        // Left neighbors mirror this, with crossX as each card's right edge and the same band
        // around fStandardX.
        crossX = mDisplayDatas[nTargetCardIndex].pos_x - mCardBaseWidth * mDisplayDatas[nTargetCardIndex].scalefactor.x / 2 - mCardPadding;
        for (int i = nTargetCardIndex - 1; i >= 0; --i)
        {
            float scaleX = mSmallCardWidth;
            float centerX = crossX - mSmallCardWidth / 2;
            float fStandardX = mFocusX + mBigCardWidth / 2;
            if (crossX >= fStandardX && Mathf.Abs(crossX - fStandardX) < mFocusRange)
            {
                float scaleH = (mBigCardHeight - mSmallCardHeight) / mFocusRange * (fStandardX + mFocusRange - crossX) + mSmallCardHeight;
                scaleX = scaleH * 150 / 200;
                centerX = crossX - scaleX / 2;
            }
            else if (crossX < fStandardX && Mathf.Abs(crossX - fStandardX) < mFocusRange)
            {
                float scaleH = (mBigCardHeight - mSmallCardHeight) / mFocusRange * (mFocusRange - fStandardX + crossX) + mSmallCardHeight;
                scaleX = scaleH * 150 / 200;
                centerX = crossX - scaleX / 2;
            }

            mDisplayDatas[i].scalefactor = new Vector2(scaleX / mCardBaseWidth, scaleX / mCardBaseWidth);
            mDisplayDatas[i].pos_x = centerX;
            crossX = centerX - scaleX / 2 - mCardPadding;
        }

        ApplyDisplayData();

        return true;
    }

    float mCardListVel = 0;
    EAnimState mAnimState = EAnimState.EAnim_None;
    /// <summary>
    /// A move while the fling is running is ignored but reported as handled. Each step is clamped
    /// to one small card width, keeping its sign. Velocity assumes a 0.03-second step, so a
    /// 50-pixel move gives about 1666.7 pixels per second.
    /// </summary>
    public bool OnMouseMove(Vector3 prePos, Vector3 curPos)
    {
        if (mAnimState == EAnimState.EAnim_None)
        {
            mAnimState = EAnimState.EAnim_InputMove;
        }
        else if (mAnimState == EAnimState.EAnim_SlowDown)
        {
            return true;
        }

        float deltaX = curPos.x - prePos.x;
        if (Mathf.Abs(deltaX) > mSmallCardWidth)
        {
            deltaX = mSmallCardWidth * Mathf.Abs(deltaX) / deltaX; 
        }
        bool bProcessed = MoveCardList(deltaX, curPos);
        mCardListVel = deltaX / 0.03f;
        return bProcessed;
    }

    /// <summary>
    /// Only a release that ends a drag starts the fling.
    /// </summary>
    public void OnMouseBtnUp()
    {
        if (mAnimState == EAnimState.EAnim_InputMove)
        {
            mAnimState = EAnimState.EAnim_SlowDown;
        }
    }
    /// <summary>
    /// Each call moves by velocity × 0.03 around the card nearest mFocusX, then keeps 30% of the
    /// velocity. Starting from 1666.7, the steps are 50, 15 and 4.5 pixels. The velocity is then
    /// 45, under 60, so FinalCardsPos snaps the strip and returns the state to None.
    /// </summary>
    public void OnUpdate()
    {
        if (mAnimState == EAnimState.EAnim_SlowDown)
        {
            float deltaX = mCardListVel * 0.03f;

            MoveCardList(deltaX, new Vector3(mFocusX, 0, 0));
            mCardListVel *= 0.3f;
            if (Mathf.Abs(mCardListVel) < 60)
            {
                FinalCardsPos();
                mCardListVel = 0;                
            }
        }
    }
    /// <summary>
    /// Tests pickPos against each pooled card's sprite rect in pool order. Returns the first hit's
    /// serial, or 0 when nothing contains the point.
    /// </summary>
    public long OnSelect(Vector3 pickPos)
    {
        foreach (InventoryCard card in mCards)
        {
            Rect r = card.mSprite.Size;

            if (r.Contains(pickPos))
            {
                return card.CardSRL;
            }
        }
        return 0;
    }
    /// <summary>
    /// Reads from the base array, so the answer holds even for cards filtered out of the view.
    /// </summary>
    public bool IsSelected(long cardsrl)
    {
        foreach (InvenCardDisplayData data in mDisplayDatas_Base)
        {
            if (data.srl == cardsrl)
            {
                return data.bselected;
            }
        }
        return false;
    }
    /// <summary>
    /// Selection is written to the view, to the base array and to any pooled card showing that
    /// serial, so both refiltering and redrawing keep it.
    /// </summary>
    public void SelectCard(long cardsrl,bool bSel)
    {
        if (mDisplayDatas == null)
            return;
        for (Int32 idx = 0; idx < mDisplayDatas.Length; ++idx)
        {
            if(mDisplayDatas[idx].srl == cardsrl)
            {
                mDisplayDatas[idx].bselected = bSel;
                break;
            }
        }
        for (Int32 idx = 0; idx < mDisplayDatas_Base.Length; ++idx)
        {
            if (mDisplayDatas_Base[idx].srl == cardsrl)
            {
                mDisplayDatas_Base[idx].bselected = bSel;
                break;
            }
        }

        foreach(InventoryCard card in mCards)
        {
            if(card.CardSRL == cardsrl)
            {
                card.SetSelected(bSel);
            }
        }
    }
    /// <summary>
    /// In quest or PK exchange edit mode, each entry gets its slot from the exchange context; in
    /// other modes all slots are cleared. InventoryCard shows a badge only for slots 1 to 5.
    /// </summary>
    public void UpdateIdx()
    {
        if (mDisplayDatas == null)
            return;
        if (MSceneData.Instance.mCardOpExchangeContext.EditMode == ECardExchangeMode.ECardExchange_Quest ||
            MSceneData.Instance.mCardOpExchangeContext.EditMode == ECardExchangeMode.ECardExchange_PK)
        {
            for (Int32 idx = 0; idx < mDisplayDatas.Length; ++idx)
            {
                mDisplayDatas[idx].formation_idx = MSceneData.Instance.mCardOpExchangeContext.GetIdx(mDisplayDatas[idx].srl);
            }
            for (Int32 idx = 0; idx < mDisplayDatas_Base.Length; ++idx)
            {
                mDisplayDatas_Base[idx].formation_idx = MSceneData.Instance.mCardOpExchangeContext.GetIdx(mDisplayDatas_Base[idx].srl);
            }
        }
        else
        {
            for (Int32 idx = 0; idx < mDisplayDatas.Length; ++idx)
            {
                mDisplayDatas[idx].formation_idx = 0;
            }
            for (Int32 idx = 0; idx < mDisplayDatas_Base.Length; ++idx)
            {
                mDisplayDatas_Base[idx].formation_idx = 0;
            }
        }
        ApplyDisplayData();
    }
    /// <summary>
    /// Refreshes the quest and PK flags from MSceneData in both arrays, then redraws.
    /// </summary>
    public void UpdateFormationStatus()
    {
        if (mDisplayDatas == null)
            return;
        for (Int32 idx = 0; idx < mDisplayDatas.Length; ++idx)
        {
            if (MSceneData.Instance.IsInQuestFormation(mDisplayDatas[idx].srl))
            {
                mDisplayDatas[idx].in_quest = true;
            }
            else
            {
                mDisplayDatas[idx].in_quest = false;
            }
            if (MSceneData.Instance.IsInPKFormation(mDisplayDatas[idx].srl))
            {
                mDisplayDatas[idx].in_pk = true;
            }
            else
            {
                mDisplayDatas[idx].in_pk = false;
            }
        }
        for (Int32 idx = 0; idx < mDisplayDatas_Base.Length; ++idx)
        {
            if (MSceneData.Instance.IsInQuestFormation(mDisplayDatas_Base[idx].srl))
            {
                mDisplayDatas_Base[idx].in_quest = true;
            }
            else
            {
                mDisplayDatas_Base[idx].in_quest = false;
            }
            if (MSceneData.Instance.IsInPKFormation(mDisplayDatas_Base[idx].srl))
            {
                mDisplayDatas_Base[idx].in_pk = true;
            }
            else
            {
                mDisplayDatas_Base[idx].in_pk = false;
            }
        }
        ApplyDisplayData();
    }

    /// <summary>
    /// ReSetDisplayDataPos and FinalCardsPos set this to the focused card's serial and raise
    /// mFocuseUpdated. Nothing in this class clears the flag.
    /// </summary>
    public long mFocusedSrl = 0;
    public bool mFocuseUpdated = false;
}
