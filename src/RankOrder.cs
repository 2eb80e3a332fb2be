/// <summary>
/// 按分数取排行榜时的顺序: 从低到高, 从高到低
/// </summary>
public enum RankOrder
{
    Asc,
    Desc
}
