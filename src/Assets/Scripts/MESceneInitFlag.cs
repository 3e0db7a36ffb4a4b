/// <summary>
/// Carried between scenes in MSceneData.mSceneInitParam. LoginController clears LoginSwitchAccount
/// after reading it.
/// </summary>
public enum MESceneInitFlag
{
    MESceneSubInitFlag_None,
    MESceneSubInitFlag_LoginSwitchAccount,
    MESceneSubInitFlag_QuestMapCurQuest,
    MESceneSubInitFlag_QuestMapNextDungeon,
    MESceneSubInitFlag_CardOpComposite,
    MESceneSubInitFlag_SocialFriend,
    MESceneSubInitFlag_SocialMail,
    MESceneSubInitFlag_SocialRank,
}
