/*
 * Shows the weekend sale with a countdown and starts billing on tap. The remaining time comes from
 * LocalDB.getHotScaleOverTime, truncated to int and formatted by convertToHourTime. It is
 * refreshed on show and then every 30 frames.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WeekendGiftTip : BaseTip
{
    [SerializeField]
    private Text leftTime;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        UpdateLeftTime();
    }

    private void UpdateLeftTime()
    {
        leftTime.text = XUtils.Tools.convertToHourTime((int)LocalDB.getHotScaleOverTime());
    }


    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "SaleContent":
                XGlobal.DoBilling(299);
                break;
            case "CloseBtn":
                onBack();
                break;
        }
    }

    private int skip = 0;
    void Update()
    {
        // At 60 frames per second this refreshes the countdown about twice a second.
        skip++;
        if(skip < 30)
        {
            return;
        }
        skip = 0;
        UpdateLeftTime();
    }
}
