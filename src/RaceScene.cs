using UnityEngine;

/// <summary>
/// 比赛场景控制: 这里只有加载界面用到的部分, 比赛本身还没有
/// </summary>
public class RaceScene : MonoBehaviour
{
    public static RaceScene instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 加载完成后点击开始比赛
    /// </summary>
    public void StartRacing()
    {
        ULog.Log("RaceScene.StartRacing: " + Application.loadedLevelName);
    }
}
