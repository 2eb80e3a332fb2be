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
