// The game's tip names (UIManager looks a tip up by the member's name).
public enum UITip
{
    QuitGame,
    ServerCrash,
    UpdateApk,
    EventClose,
    AssetBundleTip,
    CDKTip,
    Feedback,
    GetGood
}
