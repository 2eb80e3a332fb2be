/*
 * Displays one key's icon and count for a car range, reading counts from LocalDB and sprites from
 * XGlobal.instance.keyIcon. RefrshUI stores the range and sets both visuals; RefreshKeyNum later
 * updates only the count for the stored range.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 车钥匙
/// </summary>
public class KeyDropdownData : MonoBehaviour
{
    [SerializeField]
    private Image keyIcon;                              // 钥匙图标
    [SerializeField]
    private Text numTxt;                                // 钥匙数量

    private XGameConfigs.CarRange curRange;             // 当前车辆对应的车型

	/// <summary>
	/// 刷新UI显示
	/// </summary>
    public void RefrshUI(XGameConfigs.CarRange range)
    {
        curRange = range;

        int num = 0;
        Sprite iconTarget = null;

        // A range outside D to S, such as None, clears the icon sprite and shows 0.
        switch (range)
        {
			case XGameConfigs.CarRange.D: num = LocalDB.dKey;  iconTarget = XGlobal.instance.keyIcon.dKey;	break;
			case XGameConfigs.CarRange.C: num = LocalDB.cKey;  iconTarget = XGlobal.instance.keyIcon.cKey;  break;
			case XGameConfigs.CarRange.B: num = LocalDB.bKey;  iconTarget = XGlobal.instance.keyIcon.bKey;  break;
			case XGameConfigs.CarRange.A: num = LocalDB.aKey;  iconTarget = XGlobal.instance.keyIcon.aKey;  break;
			case XGameConfigs.CarRange.S: num = LocalDB.sKey;  iconTarget = XGlobal.instance.keyIcon.sKey;  break;
        }

        keyIcon.sprite = iconTarget;
        numTxt.text = num.ToString();
    }

    /// <summary>
    /// 刷新钥匙数量
    /// </summary>
    public void RefreshKeyNum()
    {
        int num = 0;

        // Until RefrshUI has run, curRange holds the enum's default value.
        switch (curRange)
        {
			case XGameConfigs.CarRange.D:  num = LocalDB.dKey;  break;
			case XGameConfigs.CarRange.C:  num = LocalDB.cKey;  break;
			case XGameConfigs.CarRange.B:  num = LocalDB.bKey;  break;
			case XGameConfigs.CarRange.A:  num = LocalDB.aKey;  break;
			case XGameConfigs.CarRange.S:  num = LocalDB.sKey;  break;
        }

        numTxt.text = num.ToString();
    }
}
