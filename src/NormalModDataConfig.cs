using UnityEngine;

/// <summary>
/// 通用改装配置: 车轮, 车贴, 牌照, 氮气特效, 颜色 (Resources/Config/NormalModDataConfig)
/// </summary>
public class NormalModDataConfig : ScriptableObject
{
    private static NormalModDataConfig data;

    public XGameConfigs.ModConfig[] normal_Wheel;

    public XGameConfigs.DecalModConfig[] normal_Decal;

    public XGameConfigs.ModConfig[] normal_License;

    public XGameConfigs.ModConfig[] normal_NitroFx;

    public XGameConfigs.ColorModConfig[] normal_Color;

    public static NormalModDataConfig GetData()
    {
        if (data == null)
        {
            data = Resources.Load<NormalModDataConfig>("Config/NormalModDataConfig");
        }

        return data;
    }

    public XGameConfigs.ModConfig[] GetCloneData(LocalDB.UpStateCar type)
    {
        XGameConfigs.ModConfig[] mods = null;
        switch (type)
        {
            case LocalDB.UpStateCar.WHEEL:
                mods = normal_Wheel;
                break;
            case LocalDB.UpStateCar.License:
                mods = normal_License;
                break;
            case LocalDB.UpStateCar.NitroFx:
                mods = normal_NitroFx;
                break;
        }

        if (mods == null)
        {
            return new XGameConfigs.ModConfig[0];
        }

        XGameConfigs.ModConfig[] cloneData = new XGameConfigs.ModConfig[mods.Length];
        for (int i = 0; i < mods.Length; i++)
        {
            cloneData[i] = new XGameConfigs.ModConfig(mods[i]);
        }

        return cloneData;
    }

    public XGameConfigs.DecalModConfig[] GetCloneData_Decal()
    {
        XGameConfigs.DecalModConfig[] cloneData = new XGameConfigs.DecalModConfig[normal_Decal.Length];
        for (int i = 0; i < normal_Decal.Length; i++)
        {
            cloneData[i] = new XGameConfigs.DecalModConfig(normal_Decal[i]);
        }

        return cloneData;
    }

    public XGameConfigs.ColorModConfig[] GetCloneData_Color()
    {
        XGameConfigs.ColorModConfig[] cloneData = new XGameConfigs.ColorModConfig[normal_Color.Length];
        for (int i = 0; i < normal_Color.Length; i++)
        {
            cloneData[i] = new XGameConfigs.ColorModConfig(normal_Color[i]);
        }

        return cloneData;
    }

    public void UnloadAsset()
    {
        Resources.UnloadAsset(this);
        data = null;
    }
}
