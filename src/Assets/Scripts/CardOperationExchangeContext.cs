/*
 * Holds a player's in-progress card choices in three edit contexts: a five-slot formation editor,
 * a composite (enhance/upgrade) session and a sell list. Each one reads shared game state through
 * MSceneData.Instance and table data through MLDB.Instance, and works on its own copy. Callers
 * take the result through GetEditFormation, GetEnhaneProcess or GetSells. The formation editor
 * loads a source formation with SetEditMode or SetBAEditBaseSrl, then changes one slot at a time
 * with StartEdit, EditSetExchangeCard and EndEdit, and IsDataDirty reports whether the copy
 * differs from the source. The composite and sell contexts are small state machines whose mode
 * fields decide which calls are accepted.
 */
using System;
using System.Collections.Generic;
using CSNetBase;
using MGameDefines;
using UnityEngine;


// 몬스터 교환 컨텍스트
public class CardOperationExchangeContext
{
    public ECardExchangeMode mPasueEditMode; // 잠깐 인벤토리를 갔다 돌아갔을 때만 사용 (이전 모드를 기억해서 셋팅하기 위해서)
    private ECardExchangeMode mCurEditMode;
    /// <summary>
    /// -1 means no slot is being edited. StartEdit sets it and EndEdit returns it to -1, and
    /// GetUsedLeadership and CheckExchangable treat the matching slot specially.
    /// </summary>
    private int mCurEditIdx = -1;
    /// <summary>
    /// Working copy of the formation, where 0 marks an empty slot; every slot-scanning loop assumes
    /// exactly five entries.
    /// </summary>
    private long[] mEditFormation = new long[5]; // 유닛 5개
    /// <summary>
    /// Card chosen to go into the edited slot between StartEdit and EndEdit; 0 means none has been
    /// chosen.
    /// </summary>
    private long mExchangeCardSrl;
    /// <summary>
    /// Key of the battle-array formation that BattleArray mode loads and compares against. Reset
    /// leaves it untouched, so it survives mode resets.
    /// </summary>
    private long mnBAEditBaseSrl = 0;

    public CardOperationExchangeContext()
    {

    }

    public ECardExchangeMode EditMode 
    {
        get { return mCurEditMode; }
    }

    public long BAEditBaseSrl 
    {
        get { return mnBAEditBaseSrl; }
    }

    /// <summary>
    /// Clears the mode, edit slot, pending card and all five slots, but not mnBAEditBaseSrl or
    /// mPasueEditMode.
    /// </summary>
    public void Reset()
    {
        mCurEditMode = ECardExchangeMode.ECardExchange_None;
        mCurEditIdx = -1;
        mExchangeCardSrl = 0;
        for (int i=0; i<5; ++i)
        {
            mEditFormation[i] = 0;
        }
    }

    /// <summary>
    /// Returns an empty formation when no mode is set; otherwise it returns all five slots in
    /// order, with empty slots included as 0.
    /// </summary>
    public CardFormation GetEditFormation()
    {
        CardFormation retCardFormation = new CardFormation();
        if (mCurEditMode != ECardExchangeMode.ECardExchange_None)
        {
            foreach (long cardsrl in mEditFormation)
            {
                retCardFormation.CardSrls.Add(cardsrl);
            }
        }
        return retCardFormation;
    }

    /// <summary>
    /// Returns a 1-based slot position, with 0 meaning not found; e.g. a card in mEditFormation[2]
    /// gives 3. Non-positive serials return 0 at once, so the empty-slot value 0 is never reported
    /// as a match.
    /// </summary>
    public uint GetIdx(long cardSrl)
    {
        if (cardSrl <= 0)
        {
            return 0;
        }

        uint i = 0;
        foreach (long cardsrl in mEditFormation)
        {
            if (cardsrl == cardSrl)
            {
                return (i + 1);
            }
            ++i;
        }

        return 0;
    }

    /// <summary>
    /// Clears every slot holding the removed card so the working copy does not keep a card that has
    /// left the inventory.
    /// </summary>
    public void OnRemoveInvenCard(long cardSrl)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (mEditFormation[i] == cardSrl)
            {
                mEditFormation[i] = 0;
            }
        }
    }

    /// <summary>
    /// Compares the working copy slot by slot with the source formation for the current mode,
    /// reading at most five source entries. Source entries beyond the fifth are ignored.
    /// </summary>
    public bool IsDataDirty()
    {
        if (mCurEditMode == ECardExchangeMode.ECardExchange_None)
        {
            return false;
        }
        int i = 0;
        if (mCurEditMode == ECardExchangeMode.ECardExchange_Quest)
        {
            foreach (long cardsrl in MSceneData.Instance.mAccountData.FormationCardSrls)
            {
                if (i < 5)
                {
                    if (mEditFormation[i] != cardsrl)
                    {
                        return true;
                    }
                    ++i;
                }
            }
        }
        else if (mCurEditMode == ECardExchangeMode.ECardExchange_PK)
        {
            foreach (long cardsrl in MSceneData.Instance.mAccountData.PKFormationCardSrls)
            {
                if (i < 5)
                {
                    if (mEditFormation[i] != cardsrl)
                    {
                        return true;
                    }
                    ++i;
                }
            }
        }
        else if (mCurEditMode == ECardExchangeMode.ECardExchange_BattleArray)
        {
            List<long> refAry = MSceneData.Instance.GetBAFormaiton(mnBAEditBaseSrl);
            foreach (long cardsrl in refAry)
            {
                if (i < 5)
                {
                    if (mEditFormation[i] != cardsrl)
                    {
                        return true;
                    }
                    ++i;
                }
            }
        }
        // 이하 실흐이면 이전과 다름 처리
        for (; i < 5; ++i)
        {
            // Slots past the end of a shorter source formation must be empty; e.g. a source with 3
            // cards plus a card placed in slot 4 counts as changed.
            if (mEditFormation[i] > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reset runs first so any pending edit is dropped. Then the slots are loaded from the source
    /// formation for the mode and slots past its end are zeroed. For BattleArray the source is
    /// picked by mnBAEditBaseSrl, so that key must be set before this call, as SetBAEditBaseSrl
    /// does. Modes without a source leave all slots at 0.
    /// </summary>
    public void SetEditMode(ECardExchangeMode mode)
    {
        Reset();
        mCurEditMode = mode;

        int i=0;
        if (mCurEditMode == ECardExchangeMode.ECardExchange_Quest)
        {
            foreach (long cardsrl in MSceneData.Instance.mAccountData.FormationCardSrls)
            {
                mEditFormation[i] = cardsrl;
                ++i;
            }
        }
        else if (mCurEditMode == ECardExchangeMode.ECardExchange_PK)
        {
            foreach (long cardsrl in MSceneData.Instance.mAccountData.PKFormationCardSrls)
            {
                mEditFormation[i] = cardsrl;
                ++i;
            }
        }
        else if (mCurEditMode == ECardExchangeMode.ECardExchange_BattleArray)
        {
            List<long> refAry = MSceneData.Instance.GetBAFormaiton(mnBAEditBaseSrl);
            foreach (long cardsrl in refAry)
            {
                mEditFormation[i] = cardsrl;
                ++i;
            }
        }
        // 0-> 이건 없는데 처리
        for (; i < 5; ++i)
        {
            mEditFormation[i] = 0;
        }
    }

    /// <summary>
    /// Out-of-range indexes return 0, the same value as an empty slot.
    /// </summary>
    public long GetEditCardSrl(int nEditIdx)
    {
        if (nEditIdx >= 0 && nEditIdx < 5)
        {
            return mEditFormation[nEditIdx];
        }
        return 0;
    }

    /// <summary>
    /// Starts a slot change and discards any previously chosen card. The index is not range-checked
    /// here, but EndEdit ignores out-of-range values.
    /// </summary>
    public void StartEdit(int nEditIdx)
    {
        mCurEditIdx = nEditIdx;
        mExchangeCardSrl = 0;
    }

    public void EditSetExchangeCard(long srl)
    {
        mExchangeCardSrl = srl;
    }

    /// <summary>
    /// Applies the change only when a card is chosen and the slot is valid. If the card already
    /// sits in another slot, the two slots swap so it never appears twice; e.g. [A,B,C,0,0] with
    /// slot 0 edited to C gives [C,B,A,0,0]. Otherwise the card replaces the slot's occupant. The
    /// edit state is cleared in every case.
    /// </summary>
    public void EndEdit()
    {
        if (mExchangeCardSrl > 0 && mCurEditIdx >= 0 && mCurEditIdx < 5)
        {
            // 내편성중이랑 교체
            uint tIdx = 0;
            bool bIsInFromation = false;
            foreach (long cardsrl in mEditFormation)
            {
                if (cardsrl == mExchangeCardSrl)
                {
                    bIsInFromation = true;
                    break;
                }
                ++tIdx;
            }
            if (bIsInFromation)
            {
                // If the card is already in the edited slot, tIdx equals mCurEditIdx and the swap
                // leaves the formation unchanged.
                long curCardSrl = mEditFormation[mCurEditIdx];
                mEditFormation[mCurEditIdx] = mEditFormation[tIdx];
                mEditFormation[tIdx] = curCardSrl;
            }
            else
            {
                mEditFormation[mCurEditIdx] = mExchangeCardSrl;
            }

        }
        mCurEditIdx = -1;
        mExchangeCardSrl = 0;
    }

    /// <summary>
    /// Passing 0 matches any empty slot, so it returns true whenever a slot is empty.
    /// </summary>
    public bool IsInEditFormation(long cardSrl)
    {
        foreach (long cragSrl in mEditFormation)
        {
            if (cragSrl == cardSrl)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A Quest formation cannot drop below one card: with one or zero filled slots this returns
    /// Fomation_Last_Card whichever slot is named. A PK formation never allows removal. Other modes
    /// clear the slot, and an out-of-range index changes nothing but still returns Success.
    /// </summary>
    public ECardOpResult RemoveCard(int nEditIdx)
    {
        if (mCurEditMode == ECardExchangeMode.ECardExchange_Quest)
        {
            int numCard = 0;
            for (int i=0; i<5; ++i)
            {
                if (mEditFormation[i] > 0)
                {
                    ++numCard;
                }
            }
            if (numCard <= 1)
            {
                return ECardOpResult.ECardOp_Fomation_Last_Card;
            }
        }
        if (mCurEditMode == ECardExchangeMode.ECardExchange_PK)
        {
            return ECardOpResult.ECardOp_PKFomation_NoRemove;
        }
        if (nEditIdx >= 0 && nEditIdx < 5)
        {
            mEditFormation[nEditIdx] = 0;
            return ECardOpResult.ECardOp_Success;
        }
        return ECardOpResult.ECardOp_Success;
    }

    /// <summary>
    /// Sums leadership over all slots except the one being edited, which gives the cost already
    /// committed before a replacement is chosen. Slots whose lookup returns null add nothing.
    /// </summary>
    public uint GetUsedLeadership()
    {
        uint leadership = 0;
        for (int i = 0; i < 5; ++i)
        {
            CardBase pbase = GetCardBaseData(mEditFormation[i]);
            if (mCurEditIdx == i)
            {
                continue;
            }
            if (pbase != null)
            {
                leadership += pbase.Leadership;
            }
        }
        return leadership;
    }

    /// <summary>
    /// Battle-array cards are looked up in their own store; every other mode uses the regular
    /// inventory.
    /// </summary>
    protected CardBase GetCardBaseData(long selCardSrl)
    {

        if (mCurEditMode == ECardExchangeMode.ECardExchange_BattleArray)
        {
            return MSceneData.Instance.GetBACardBase(selCardSrl);
        }

        return MSceneData.Instance.GetInvenCardBase(selCardSrl);
    }

    /// <summary>
    /// Choosing the slot's current card returns SameCard. A card already elsewhere in the formation
    /// passes at once, since EndEdit swaps it and the total does not change. In BattleArray mode, a
    /// card used in the PK or quest formation is refused. Otherwise leadership is totalled with the
    /// chosen card in the edited slot; e.g. max 50, other slots 30 and chosen card 25 gives 55 and
    /// NoEnoughLeadership, while a card of 20 gives exactly 50 and passes.
    /// </summary>
    public ECardOpResult CheckExchangable(long selCardSrl)
    {
        if (mCurEditIdx >= 0 && mCurEditIdx < 5)
        {
            if (mEditFormation[mCurEditIdx] == selCardSrl)
            {
                return ECardOpResult.ECardOp_SameCard;
            }
        }
        if (IsInEditFormation(selCardSrl))
        {
            return ECardOpResult.ECardOp_Success;
        }
        if (mCurEditMode == ECardExchangeMode.ECardExchange_BattleArray)
        {
            if (MSceneData.Instance.IsInPKFormation(selCardSrl) || MSceneData.Instance.IsInQuestFormation(selCardSrl))
            {
                return ECardOpResult.ECardOp_InFormation_NoBattleArray;
            }
        }


        uint leadership = MSceneData.Instance.GetTeamMaxLeadership();
        uint reqLeadership = 0;
        for (int i=0; i<5; ++i)
        {
            // When no slot is being edited (index -1) this branch never runs, so only the current
            // formation is summed.
            if (i == mCurEditIdx)
            {
                CardBase pbase = GetCardBaseData(selCardSrl);
                if (pbase != null)
                {
                    reqLeadership += pbase.Leadership;
                }
            }
            else
            {
                CardBase pbase = GetCardBaseData(mEditFormation[i]);
                if (pbase != null)
                {
                    reqLeadership += pbase.Leadership;
                }
            }
        }

        if (reqLeadership > leadership)
        {
            return ECardOpResult.ECardOp_NoEnoughLeadership;
        }
        return ECardOpResult.ECardOp_Success;
    }

    /// <summary>
    /// Reloads the battle-array formation only when the key changes; setting the same key again
    /// keeps the working copy and edit state.
    /// </summary>
    public void SetBAEditBaseSrl(long nBAEditBaseSrl)
    {
        if (mnBAEditBaseSrl != nBAEditBaseSrl)
        {
            mnBAEditBaseSrl = nBAEditBaseSrl;
            SetEditMode(ECardExchangeMode.ECardExchange_BattleArray);
        }
    }

}



// 카드 합성(강화, 진화) 컨텍스트
public class CardOpCompositeContext
{
    /// <summary>
    /// Stage of the composite flow. Start sets PickBase, and PickMaterial, Strengthen or Upgrade
    /// move on from there; Upgrade leads to PickUpgradeBase and back.
    /// </summary>
    private ECardCompositeMode mCurEditMode;
    private long mBaseCardSrl;
    private List<long> mMaterialCards = new List<long>();
    /// <summary>
    /// Gold cost of the current selection. It is recalculated as materials are added or removed, or
    /// set once for an upgrade.
    /// </summary>
    private long mNeededGMoney;

    //! Evolution extra param
    private long mUpgradeBaseMaterial;

    public CardOpCompositeContext()
    {
    }

    public ECardCompositeMode EditMode { get { return mCurEditMode; } }
    public long BaseCardSrl { get { return mBaseCardSrl; } }
    public long NeededGMoney { get { return mNeededGMoney; } }
    public long UpgradeBaseMaterial { get { return mUpgradeBaseMaterial; } }

    /// <summary>
    /// Leaves mUpgradeBaseMaterial as it is; PickUpgradeBase is where that value is cleared.
    /// </summary>
    public void Reset()
    {
        mCurEditMode = ECardCompositeMode.ECardComposite_None;
        mBaseCardSrl = 0;
        mNeededGMoney = 0;
        mMaterialCards.Clear();
    }

    public void Start()
    {
        this.Reset();
        mCurEditMode = ECardCompositeMode.ECardComposite_PickBase;
    }

    /// <summary>
    /// Goes back to base selection and keeps the base card if it still exists in either inventory.
    /// If it is gone, the whole selection is dropped. Materials and cost are cleared in both cases.
    /// </summary>
    public void BackStart()
    {
        if (MSceneData.Instance.mDictCardInventory.ContainsKey(mBaseCardSrl)
            || MSceneData.Instance.mDictBACardInventory.ContainsKey(mBaseCardSrl))
        {
            mCurEditMode = ECardCompositeMode.ECardComposite_PickBase;
        }
        else
        {
            mCurEditMode = ECardCompositeMode.ECardComposite_None;
            mBaseCardSrl = 0;
        }
        mNeededGMoney = 0;
        mMaterialCards.Clear();
    }


    /// <summary>
    /// Accepts a card from either the regular or the battle-array inventory; the mode is neither
    /// checked nor changed here.
    /// </summary>
    public ECardOpResult SetPickBase(long baseCard)
    {
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(baseCard)
            && !MSceneData.Instance.mDictBACardInventory.ContainsKey(baseCard))
        {
            return ECardOpResult.ECardOp_InexistCard;
        }
        mBaseCardSrl = baseCard;
        return ECardOpResult.ECardOp_Success;
    }

    /// <summary>
    /// The level cap comes from the card's rank; e.g. if the rank's max level is 30 and the card is
    /// level 30, the result is Lv_Full. If the base data lookup returns null, only the existence
    /// check applies.
    /// </summary>
    public ECardOpResult CheckBaseForEnhance()
    {
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(mBaseCardSrl)
            && !MSceneData.Instance.mDictBACardInventory.ContainsKey(mBaseCardSrl))
        {
            return ECardOpResult.ECardOp_InexistCard;
        }

        CardBase baseData = MSceneData.Instance.GetInvenCardBase(mBaseCardSrl);
        if (baseData != null)
        {
            if (MSceneData.Instance.GetCardLv(mBaseCardSrl) >= MLDB.Instance.GetCardMaxLv(baseData.Rank))
            {
                return ECardOpResult.ECardOp_Lv_Full;
            }
        }
        return ECardOpResult.ECardOp_Success;
    }

    /// <summary>
    /// The stage-change methods share one pattern. Each checks the current stage, checks again that
    /// the base card is in the regular inventory, then enters the new stage with cost and materials
    /// cleared. A base held only in the battle-array inventory is refused at this point.
    /// </summary>
    public bool PickMaterial()
    {
        if (mCurEditMode != ECardCompositeMode.ECardComposite_PickBase)
        {
            Debug.LogError("invalid call endpickbase");
            return false;
        }
        // 재확인
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(mBaseCardSrl))
        {
            Debug.LogError("invalid base card");
            return false;
        }

        mCurEditMode = ECardCompositeMode.ECardComposite_PickMaterial;
        mNeededGMoney = 0;
        mMaterialCards.Clear();
        return true;
    }

    public bool Strengthen()
    {
        if (mCurEditMode != ECardCompositeMode.ECardComposite_PickBase)
        {
            Debug.LogError("invalid call endpickbase");
            return false;
        }
        // 재확인
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(mBaseCardSrl))
        {
            Debug.LogError("invalid base card");
            return false;
        }

        mCurEditMode = ECardCompositeMode.ECardComposite_Strengthen;
        mNeededGMoney = 0;
        mMaterialCards.Clear();
        return true;
    }

    /// <summary>
    /// Also accepted from PickUpgradeBase, so the flow can step back from choosing the upgrade
    /// material.
    /// </summary>
    public bool Upgrade()
    {
        if (mCurEditMode != ECardCompositeMode.ECardComposite_PickBase &&
            mCurEditMode != ECardCompositeMode.ECardComposite_PickUpgradeBase)
        {
            Debug.LogError("invalid call endpickbase");
            return false;
        }
        // 재확인
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(mBaseCardSrl))
        {
            Debug.LogError("invalid base card");
            return false;
        }

        mCurEditMode = ECardCompositeMode.ECardComposite_Upgrade;
        mNeededGMoney = 0;
        mMaterialCards.Clear();
        return true;
    }

    /// <summary>
    /// Clears the previously chosen upgrade material so an earlier choice is not carried into the
    /// new pick.
    /// </summary>
    public bool PickUpgradeBase()
    {
        if (mCurEditMode != ECardCompositeMode.ECardComposite_Upgrade)
        {
            Debug.LogError("invalid call endpickbase");
            return false;
        }
        // 재확인
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(mBaseCardSrl))
        {
            Debug.LogError("invalid base card");
            return false;
        }
        mCurEditMode = ECardCompositeMode.ECardComposite_PickUpgradeBase;
        mNeededGMoney = 0;
        mMaterialCards.Clear();
        mUpgradeBaseMaterial = 0;
        return true;
    }

    /// <summary>
    /// The cost is a flat amount looked up by the base card's rank, not by the material. If the
    /// rank has no entry, the cost keeps the 0 that PickUpgradeBase set.
    /// </summary>
    public bool SetPickUpgradeBaseMat(long baseMatCard)
    {
        if (mCurEditMode != ECardCompositeMode.ECardComposite_PickUpgradeBase)
        {
            Debug.LogError("invalid call endpickbase");
            return false;
        }
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(baseMatCard))
        {
            Debug.LogError("invalid card");
            return false;
        }
        mUpgradeBaseMaterial = baseMatCard;

        // 재료카드 골드 계산
        CardBase baseData = MSceneData.Instance.GetInvenCardBase(mBaseCardSrl);
        if (baseData != null && MLDB.Instance.mDictUpgradeCost.ContainsKey(baseData.Rank))
        {
            mNeededGMoney = MLDB.Instance.mDictUpgradeCost[baseData.Rank];
        }
        return true;
    }

    /// <summary>
    /// The base card itself is refused first, then cards in the quest or PK formation, then a wrong
    /// stage, a card missing from the regular inventory and the 12-card limit. Each accepted
    /// material adds the base card's enhance cost, so the total is that cost times the count; e.g.
    /// cost 100 with three materials gives 300.
    /// </summary>
    public ECardOpResult AddMaterialCard(long cardsrl)
    {
        if (cardsrl == mBaseCardSrl)
        {
            return ECardOpResult.ECardOp_SameCard;
        }
        // 교체카드 포메이션 체크
        if (MSceneData.Instance.IsInQuestFormation(cardsrl) || MSceneData.Instance.IsInPKFormation(cardsrl))
        {
            return ECardOpResult.ECardOp_InFormation_NoMat;
        }

        if (mCurEditMode != ECardCompositeMode.ECardComposite_PickMaterial)
        {
            Debug.LogError("invalid call endpickbase");
            return ECardOpResult.ECardOp_InvalidProcess;
        }

        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(cardsrl))
        {
            Debug.LogError("invalid card");
            return ECardOpResult.ECardOp_InexistCard;
        }

        if (mMaterialCards.Count >= 12)
        {
            return ECardOpResult.ECardOp_Max_MaterialCard;
        }

        mMaterialCards.Add(cardsrl);
        // 재료카드 골드 계산
        mNeededGMoney = MSceneData.Instance.GetCardEnhanceCost(mBaseCardSrl) + mNeededGMoney;
        return ECardOpResult.ECardOp_Success;
    }

    /// <summary>
    /// Removes one occurrence and subtracts the same per-material cost; e.g. a total of 300 for
    /// three materials drops to 200.
    /// </summary>
    public bool RemoveMaterialCard(long cardsrl)
    {
        if (mMaterialCards.Contains(cardsrl) == true)
        {
            mMaterialCards.Remove(cardsrl);
            // 재료카드 골드 계산
            mNeededGMoney = mNeededGMoney - MSceneData.Instance.GetCardEnhanceCost(mBaseCardSrl);
            return true;
        }
        return false;
    }

    public bool HasMaterialSelected()
    {
        return (mMaterialCards.Count > 0);
    }

    /// <summary>
    /// Returns the live list, so changes the caller makes also change this context.
    /// </summary>
    public List<long> GetMaterials()
    {
        return mMaterialCards;
    }

    /// <summary>
    /// Copies the base and the materials into a new request, so later edits here do not alter it.
    /// </summary>
    public CardEnhanceProcess GetEnhaneProcess()
    {
        CardEnhanceProcess retProc = new CardEnhanceProcess();
        retProc.BaseCardSrl = mBaseCardSrl;
        retProc.MaterialCardSrls.AddRange(mMaterialCards);
        return retProc;
    }

}

// 몬스터 판매 컨텍스트
public class CardOpSellContext
{
    /// <summary>
    /// Start sets this to PickSellCard, and AddSellCard is refused in any other mode.
    /// </summary>
    private ECardSellMode mCurEditMode;
    private List<long> mSellCards = new List<long>();

    public CardOpSellContext()
    {
    }

    public ECardSellMode EditMode { get { return mCurEditMode; } }

    public void Reset()
    {
        mCurEditMode = ECardSellMode.ECardSell_None;
        mSellCards.Clear();
    }

    public void Start()
    {
        this.Reset();
        mCurEditMode = ECardSellMode.ECardSell_PickSellCard;
    }

    /// <summary>
    /// A card already in the list returns SameCard first, then cards in the quest or PK formation
    /// are refused, and only then are the mode and inventory checked.
    /// </summary>
    public ECardOpResult AddSellCard(long cardsrl)
    {
        if (mSellCards.Contains(cardsrl))
        {
            return ECardOpResult.ECardOp_SameCard;
        }
        // 교체카드 포메이션 체크
        if (MSceneData.Instance.IsInQuestFormation(cardsrl) || MSceneData.Instance.IsInPKFormation(cardsrl))
        {
            return ECardOpResult.ECardOp_InFormation_NoSale;
        }
        if (mCurEditMode != ECardSellMode.ECardSell_PickSellCard)
        {
            Debug.LogError("invalid call endpickbase");
            return ECardOpResult.ECardOp_InvalidProcess;
        }
        if (!MSceneData.Instance.mDictCardInventory.ContainsKey(cardsrl))
        {
            Debug.LogError("invalid card");
            return ECardOpResult.ECardOp_InexistCard;
        }

        mSellCards.Add(cardsrl);
        return ECardOpResult.ECardOp_Success;
    }

    public bool RemoveSellCard(long cardsrl)
    {
        if (mSellCards.Contains(cardsrl) == true)
        {
            mSellCards.Remove(cardsrl);
            return true;
        }
        return false;
    }

    public bool HasCellSelected()
    {
        return (mSellCards.Count > 0);
    }

    /// <summary>
    /// Adds each card's price as a uint; an empty list gives 0.
    /// </summary>
    public uint GetSellPrice()
    {
        uint retPrice = 0;
        foreach (long cardsrl in mSellCards)
        {
            retPrice = retPrice + MSceneData.Instance.GetCardSellPrice(cardsrl);
        }
        return retPrice;
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<long> GetSells()
    {
        return mSellCards;
    }

}
