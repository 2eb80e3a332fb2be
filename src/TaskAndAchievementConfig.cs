using UnityEngine;

/// <summary>
/// 每日任务, 成就, 活跃度奖励配置 (Resources/Config/TaskAndAchievementConfig)
/// </summary>
public class TaskAndAchievementConfig : ScriptableObject
{
    private static TaskAndAchievementConfig data;

    public XGameConfigs.MissionSet[] dailyTasks;

    public XGameConfigs.MissionSet[] achievements;

    public XGameConfigs.HotPointReward[] hotPointRewards;

    public static TaskAndAchievementConfig GetData()
    {
        if (data == null)
        {
            data = Resources.Load<TaskAndAchievementConfig>("Config/TaskAndAchievementConfig");
        }

        return data;
    }
}
