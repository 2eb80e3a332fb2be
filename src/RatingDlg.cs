using UnityEngine;

/// <summary>
/// 普通比赛的结算界面 (GameUI.ratingDlg)
/// </summary>
public class RatingDlg : BasePopupUI
{
    public GameObject goSpinLotteryBtn;
}
