/// <summary>
/// Item kinds as explicit integer codes; 0, 1 and 5–7 are unnamed.
/// </summary>
public enum EItemTypes
{
    CRYSTAL = 2,
    ENHANCE = 3,
    iMoney = 4,
    SHIELD = 8,
}
