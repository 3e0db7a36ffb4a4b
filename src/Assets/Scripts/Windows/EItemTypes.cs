public enum EItemTypes
{
    ENHANCE = 2,
    CRYSTAL = 3,
    iMoney = 4,
    SHIELD = 8,
}
