using UnityEngine;

/// <summary>
/// 比赛界面
/// </summary>
public class GameUI : MonoBehaviour
{
    public static GameUI instance;

    void Awake()
    {
        instance = this;
    }
}
