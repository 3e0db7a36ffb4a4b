/// <summary>
/// Stage of a season battle result. None is the first member, so it is the default value.
/// </summary>
public enum SeasonBattleResultType
{
    SeasonBattleResult_None,
    SeasonBattleResult_InProcess,
    SeasonBattleResult_Final,
    SeasonBattleResult_EnterSeasonGroup,
}
