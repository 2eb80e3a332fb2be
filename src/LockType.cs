// What keeps a locked item locked (the tip a TipHelper shows).
public enum LockType
{
    None,
    LevelLock,
    EventLock,
    BattlepassLock
}
