/// <summary>
/// 对赌活动中AI对手的水平, 由弱到强 (按玩家胜率挑选), 决定AI假玩家的车的性能
/// </summary>
public enum DummyPlayerType
{
    VegetableDog,
    Middle,
    LittleGood,
    Good
}
