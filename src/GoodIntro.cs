using UnityEngine;

/// <summary>
/// 奖励的说明气泡: 点奖励时打开, 再点或返回时关上
/// </summary>
public class GoodIntro : MonoBehaviour
{
    public bool active
    {
        get { return gameObject.activeSelf; }
    }

    public void switchState()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
