// The game's popup names (UIManager looks a popup up by the member's name).
public enum UIPopup
{
    Shop,
    ModShop,
    Upgrade,
    LoginReward,
    BattlePassBilling,
    BattlePassEnd
}
