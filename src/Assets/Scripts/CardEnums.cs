/// <summary>
/// Declares five public enums for card screens and results: composite mode, exchange context,
/// operation result, sell mode and accomplishment type, each starting with a None or Success member
/// at value zero.
/// </summary>
public enum ECardCompositeMode {
    ECardComposite_None,
    ECardComposite_PickBase,
    ECardComposite_PickMaterial,
    ECardComposite_Strengthen,
    ECardComposite_Upgrade,
    ECardComposite_PickUpgradeBase
}

public enum ECardExchangeMode {
    ECardExchange_None,
    ECardExchange_Quest,
    ECardExchange_PK,
    ECardExchange_BattleArray
}

/// <summary>
/// Success is zero and every other member is a distinct failure reason, numbered by default from 1
/// upward in declaration order, so reordering members changes their values.
/// </summary>
public enum ECardOpResult {
    ECardOp_Success,
    ECardOp_InexistCard,
    ECardOp_SameCard,
    ECardOp_NoEnoughLeadership,
    ECardOp_NoEnoughGMoney,
    ECardOp_InFormation_NoBattleArray,
    ECardOp_InvalidProcess,
    ECardOp_InFormation_NoMat,
    ECardOp_InFormation_NoSale,
    ECardOp_Tutorial_Recommend_InFormation,
    ECardOp_Tutorial_NotRecommend_Mat,
    ECardOp_Max_MaterialCard,
    ECardOp_Lv_Full,
    ECardOp_Fomation_Last_Card,
    ECardOp_PKFomation_NoRemove,
    ECardOp_InvalidCard
}

public enum ECardSellMode {
    ECardSell_None,
    ECardSell_PickSellCard
}

/// <summary>
/// Numbering follows declaration order from None at zero, so new kinds belong at the end.
/// </summary>
public enum ENetAccomplishType {
    ENetAccomplish_None,
    ENetAccomplish_Level,
    ENetAccomplish_CardLevel,
    ENetAccomplish_CardCount,
    ENetAccomplish_Rank,
    ENetAccomplish_UseGMoney,
    ENetAccomplish_UseCash,
    ENetAccomplish_BAPoint,
    ENetAccomplish_CollectCard,
    ENetAccomplish_EnhanceCard
}
