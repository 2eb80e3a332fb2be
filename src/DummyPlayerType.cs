/// <summary>
/// 对赌活动中AI对手的水平 (按玩家胜率挑选), 决定AI假玩家的车的等级
/// </summary>
public enum DummyPlayerType
{
    VegetableDog,
    LittleGood,
    Middle,
    Good
}
