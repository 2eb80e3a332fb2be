/// <summary>
/// 统计的数据项
/// </summary>
public enum StatisticsDataType
{
    EventLevel
}
