/*
 * Asks for a rating. Submit marks the player as rated, then calls the SDK's Rate for more than two
 * stars or opens the Feedback tip otherwise; with the starting count of 5, Rate is called. Later
 * just calls onBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateTip : BaseTip
{
    private int selectedRateStarCount = 5;

    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "SubmitBtn":
                LocalDB.updatePlayerRated(true);
                onBack();
                if (selectedRateStarCount > 2)
                {
                    RiseSdk.Instance.Rate();
                }
                else
                {
                    UIManager.Instance.ShowUI(UIType.Tip, UITip.Feedback.ToString());
                }
                break;
            case "LatterBtn":
                onBack();
                break;
        }
    }

    public void OnStarClick(int starNum)
    {
    }
}
