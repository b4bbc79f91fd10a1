/// <summary>
/// The events that the game broadcasts through EventCenter.
/// </summary>
public enum EventDefine
{
    OnCharacterDeath,
    OnCharacterSpawn,
    OnCharacterUpdateArea,
    OnGameOver,
    OnHandheldVibrate,
    OnPlayerChangeNickName,
    OnShowAddAreaMessage,
    OnShowKillMessage,
    OnShowMessage,
    OnUnityADFinished,
    OnUpdateLeaderboard,
    OnUserChangeSetting,
}
