using UnityEngine;

/// <summary>
/// 局内新手引导
/// </summary>
public class InnerGameGuideManager : MonoBehaviour
{
    /// <summary>
    /// 引导自动漂移的方向
    /// </summary>
    public static bool autoDriftRight;
    public static bool autoDriftLeft;

    /// <summary>
    /// 引导中转向输入的固定值
    /// </summary>
    public float guideDirInputFixValue = 1f;
    /// <summary>
    /// 撞AI引导中, 已超过要撞的AI
    /// </summary>
    public bool crashingAIOvertaked;

    /// <summary>
    /// 新手引导比赛中强制引导 (GuideItem在Awake里清除)
    /// </summary>
    void Start()
    {
        GuideItem.forceGuiding = LocalDB.hasInnerGameForceGuide;
    }

    /// <summary>
    /// 路边引导牌: 显示名为该类型的子物体
    /// </summary>
    public void showGuidePost(GuidePostType type, bool show)
    {
        Transform post = transform.Find(type.ToString());
        if (post != null)
        {
            post.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// 引导步骤完成时的语音
    /// </summary>
    public void playHideGuideSound(GuideItem.GuideType type)
    {
        if (type == GuideItem.GuideType.CrashAI)
        {
            AudioPlayer.Instance.playSound(XGlobal.GameSound.Guide_Voice_16_CrashAIOk.ToString());
        }
    }
}
