using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战令活动配置 (Resources/Config/BattlePassConfig)
/// </summary>
public class BattlePassConfig : ScriptableObject
{
    private static BattlePassConfig data;

    public List<XGameConfigs.BattlePassEvent> battlePassEvents;

    public static BattlePassConfig GetData()
    {
        if (data == null)
        {
            data = Resources.Load<BattlePassConfig>("Config/BattlePassConfig");
        }

        return data;
    }

    public List<XGameConfigs.BattlePassEvent> GetCloneData()
    {
        List<XGameConfigs.BattlePassEvent> cloneData = new List<XGameConfigs.BattlePassEvent>(battlePassEvents.Count);
        for (int i = 0; i < battlePassEvents.Count; i++)
        {
            cloneData.Add(new XGameConfigs.BattlePassEvent(battlePassEvents[i]));
        }

        return cloneData;
    }
}
