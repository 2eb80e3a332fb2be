using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 车辆配置 (Resources/Config/CarDataConfig)
/// </summary>
public class CarDataConfig : ScriptableObject
{
    private static CarDataConfig data;

    public List<XGameConfigs.Car> cars;

    public static CarDataConfig GetData()
    {
        if (data == null)
        {
            data = Resources.Load<CarDataConfig>("Config/CarDataConfig");
        }

        return data;
    }

    public List<XGameConfigs.Car> GetCloneData()
    {
        List<XGameConfigs.Car> cloneData = new List<XGameConfigs.Car>(cars.Count);
        for (int i = 0; i < cars.Count; i++)
        {
            cloneData.Add(new XGameConfigs.Car(cars[i]));
        }

        return cloneData;
    }
}
