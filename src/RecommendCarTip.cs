/*
 * Tells the player the current car is too weak or not allowed for a match and offers a way
 * forward. show reads a RecommendCarTipData, lays out buttons and texts in UpdateUI, and during
 * the upgrade guide starts the UpgradeCar tutorial. A recommended car index of zero or more means
 * buying that car; a negative index on a PerformanceLow tip means upgrading instead.
 */
using Ivy;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RecommendCarTip : BaseUI
{
    private RecommendCarTipData tipData;

    [SerializeField]
    private Transform performanceTipLowTitle;
    [SerializeField]
    private Transform nocarTitle;
    [SerializeField]
    private Transform continueBtn;
    [SerializeField]
    private Transform goBuyBtn;
    [SerializeField]
    private Transform upgradeBtn;
    [SerializeField]
    private Transform upgradeContent;
    [SerializeField]
    private Transform buyCarContent;
    [SerializeField]
    private Transform carLimitContent;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        tipData = (RecommendCarTipData)data;
        UpdateUI();
        //新手引导
        if (LocalDB.upgradeGuideState)
        {
            // The guide flag is cleared before the tutorial runs, so it starts only once; the
            // analytics event keeps its own saved flag and is sent at most once.
            LocalDB.updateUpgradeGuideState(false);
            Singleton<UI_TutorManager>.GetInstance().RunTutorWithName(XGlobal.UIGuideType.UpgradeCar.ToString());
            if(!LocalDB.GetGuideDottingState("UpgradeTip"))
            {
                LocalDB.UpdateGuideDottingState("UpgradeTip", true);
                XGlobal.TrackEvent_Firebase("tutorial_upgrade_button_click", null);
                ULog.LogInfo("===============tutorial_upgrade_button_click==");
            }
        }
    }

    private void UpdateUI()
    {
        // Example: PerformanceLow with recomendCar -1 shows the upgrade button and text; with
        // recomendCar 3 it shows the buy button instead. Continue appears only when an action was
        // supplied.
        bool showUpgrade = tipData.type == RecommendCarType.PerformanceLow && tipData.recomendCar < 0;
        bool showBuy = tipData.recomendCar >= 0;
        bool showContinue = tipData.continueAction != null;
        bool showSuitableCarLimit = tipData.type == RecommendCarType.CarNotSuitable;

        continueBtn.gameObject.SetActive(showContinue);
        goBuyBtn.gameObject.SetActive(showBuy);
        upgradeBtn.gameObject.SetActive(showUpgrade);
        upgradeContent.gameObject.SetActive(showUpgrade);
        buyCarContent.gameObject.SetActive(showBuy);
        carLimitContent.gameObject.SetActive(showSuitableCarLimit);
        if(showSuitableCarLimit)
        {
            carLimitContent.GetComponent<Text>().text = XGlobal.getMatchLimitCarInfo(tipData.match);
        }
        // These two lines override the ones above: the buy text shows only for PerformanceLow,
        // even when a CarNotSuitable tip carries a recommended car and shows the buy button.
        upgradeContent.gameObject.SetActive(tipData.type == RecommendCarType.PerformanceLow && tipData.recomendCar < 0);
        buyCarContent.gameObject.SetActive(tipData.type == RecommendCarType.PerformanceLow && tipData.recomendCar >= 0);

        performanceTipLowTitle.gameObject.SetActive(tipData.type == RecommendCarType.PerformanceLow);
        nocarTitle.gameObject.SetActive(tipData.type == RecommendCarType.CarNotSuitable);
    }

    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "BtnGoto":
                onBack();
                // The garage opens after the tip is closed, and the recommended car is selected
                // only once the screen has finished showing.
                UIManager.Instance.ShowUI(UIType.Screen, UIScreen.Garage.ToString(), null, ()=> 
                {
                    CarView.Instance.updateCurCar(tipData.recomendCar, true);
                });
                break;
            case "BtnUpgrade":
                onBack();
                UIManager.Instance.ShowUI(UIType.Popup, UIPopup.Upgrade.ToString());
                break;
            case "BtnContinue":
                // The continue action runs without closing the tip; any closing is left to the
                // action.
                if(tipData != null && tipData.continueAction != null)
                {
                    tipData.continueAction();
                }
                break;
            case "CloseBtn":
                onBack();
                break;
        }
    }

    public enum RecommendCarType
    {
        None,
        PerformanceLow,
        CarNotSuitable
    }

    /// <summary>
    /// recomendCar is a car index, negative for none; match is read only for CarNotSuitable tips.
    /// </summary>
    public class RecommendCarTipData
    {
        public RecommendCarType type;
        public int recomendCar;
        public Action continueAction;
        public XGameConfigs.Match match;
    }
}
