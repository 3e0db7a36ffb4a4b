/// <summary>
/// Each value is one less than the number in its name.
/// </summary>
public enum CardSkillType
{
    ACTIVE_SKILL_4 = 3,
    ACTIVE_SKILL_5 = 4,
}
