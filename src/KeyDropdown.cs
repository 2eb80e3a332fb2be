/*
 * Shows one key slot per car range, with the current garage car's range in the first slot and the
 * other ranges after it. Setting Unfold plays the animator's fold state, blocks UI input for 0.6 s
 * and clears canFold for the same time. While unfolded, this component's graphic lets raycasts
 * pass through.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 车钥匙下拉列表
/// </summary>
public class KeyDropdown : MonoBehaviour,ICanvasRaycastFilter
{
    [SerializeField]
    private System.Collections.Generic.List<KeyDropdownData> keyList;       // key列表
    [SerializeField]
    private Animator dropdownAnimator;                                      // 界面动画器
                                 
    private bool unfold;        // 是否展开
    [System.NonSerialized]
    public XGameConfigs.CarRange range = XGameConfigs.CarRange.None;    // 对应车辆的范围（是D,C,B,A,S哪个车型）

    public bool canFold = true;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return !unfold;
    }

    /// <summary>
    /// 车辆更改的时候刷新
    /// </summary>
    public void OnGarageCarChange(XGameConfigs.CarRange carRange)
    {
        // range starts as None, so the first call always refreshes; later calls with the same
        // range are skipped.
        if (carRange == range)
        {
            return;
        }

        range = carRange;

        // After the current range's value is removed, the rest fill slots 1 onward in ascending
        // order; e.g. removing 2 leaves 0, 1, 3 and 4 for slots 1 to 4, so keyList needs five
        // entries.
        System.Collections.Generic.List<int> listCarRangeValues = new System.Collections.Generic.List<int> { 0, 1, 2, 3, 4 };

        // 设置第一个是当前的车钥匙
        keyList[0].RefrshUI(carRange);
        listCarRangeValues.Remove((int)carRange);

        for (int i = 0; i < listCarRangeValues.Count; i++)
        {
            keyList[i + 1].RefrshUI((XGameConfigs.CarRange)listCarRangeValues[i]);
        }
    }

    /// <summary>
    /// 收缩和打开
    /// </summary>
    public bool Unfold   // 列表是否展开
    {
        get
        {
            return unfold;
        }
        set
        {
            // Only a real change replays the animation and restarts the 0.6 s lock.
            if (unfold != value)
			{
                unfold = value;
                SetDropdownState(unfold);

				canFold = false;

				// The tween config sets no properties, so it only delays the callback that sets
				// canFold back to true.
				Go.to(this,0.6f, new GoTweenConfig()).setOnCompleteHandler(delegate (AbstractGoTween c)
					{
						canFold = true;
					});

				UIManager.Instance.DisableUIInteractable(0.6f);
			}
		}
    }

    
    /// <summary>
    /// 设置动画状态 展开或者收起
    /// </summary>
    private void SetDropdownState(bool unfoldState)
    {
        // The animator's integer unfold is 1 when opened and 2 when closed.
        dropdownAnimator.SetInteger("unfold", unfoldState ? 1 : 2);
    }

	/// <summary>
	/// 播放淡入淡出动画
	/// </summary>
	public void PlayFadeAnimation()
    {
        dropdownAnimator.SetTrigger("fade");
    }

    /// <summary>
    /// 刷新钥匙的数量
    /// </summary>
    public void RefreshNum()
    {
        for (int i = 0; i < keyList.Count; i++)
        {
            keyList[i].RefreshKeyNum();
        }
    }
}
