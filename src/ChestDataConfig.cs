using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宝箱掉落配置 (Resources/Config/ChestDataConfig)
/// </summary>
public class ChestDataConfig : ScriptableObject
{
    private static ChestDataConfig data;

    public List<XGameConfigs.ChestConfig> chestConfig;

    public static ChestDataConfig GetData()
    {
        if (data == null)
        {
            data = Resources.Load<ChestDataConfig>("Config/ChestDataConfig");
        }

        return data;
    }

    public List<XGameConfigs.ChestConfig> GetCloneData()
    {
        List<XGameConfigs.ChestConfig> cloneData = new List<XGameConfigs.ChestConfig>(chestConfig.Count);
        for (int i = 0; i < chestConfig.Count; i++)
        {
            cloneData.Add(new XGameConfigs.ChestConfig(chestConfig[i]));
        }

        return cloneData;
    }
}
