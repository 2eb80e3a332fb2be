/*
 * Shows the car name passed to show in carNameTxt; data must be a string or null, as any other
 * type fails the cast. CloseBtn calls onBack.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NeedCarTip : BaseTip
{
    [SerializeField]
    private Text carNameTxt;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        UpdateUI((string)data);
    }

    private void UpdateUI(string carName)
    {
        carNameTxt.text = carName;
    }

    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "CloseBtn":
                onBack();
                break;
        }
    }
}
