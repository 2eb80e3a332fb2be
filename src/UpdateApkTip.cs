/*
 * Asks the player to update the app, with season or normal wording chosen by the UpdateApkType
 * passed to show. Update hands the SDK config entry at key 10 to GetApp and leaves the tip open;
 * Later and Close call onBack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpdateApkTip : BaseTip
{
    [SerializeField]
    private Transform seasonContent;
    [SerializeField]
    private Transform normalContent;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        UpdateUI((UpdateApkType)data);
    }

    private void UpdateUI(UpdateApkType type)
    {
        // Each type shows exactly one of the two contents.
        seasonContent.gameObject.SetActive(type == UpdateApkType.Season);
        normalContent.gameObject.SetActive(type == UpdateApkType.Normal);
    }

    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "BtnUpdate":
                RiseSdk.Instance.GetApp(RiseSdk.Instance.GetConfig(10));
                break;
            case "BtnLater":
                onBack();
                break;
            case "CloseBtn":
                onBack();
                break;
        }
    }

    public enum UpdateApkType
    {
        Normal,
        Season
    }
}
