/// <summary>
/// 玩家数据统计: 随打点上报
/// </summary>
public class UserDataStatisticsManager
{
    public static UserDataStatisticsManager Instance = new UserDataStatisticsManager();

    public void UploadSingleStatistics(StatisticsDataType type, int value)
    {
        XGlobal.TrackEvent_Ivy("Statistics", type.ToString(), value.ToString());
    }
}
