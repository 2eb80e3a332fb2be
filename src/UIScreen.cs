// The game's screen names (UIManager looks a screen up by the member's name).
public enum UIScreen
{
    MainMenu,
    Garage,
    SelectMatch,
    EventBattle,
    ActivityMatch,
    EventRank,
    EventBattlePass,
    EventCasino
}
