using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 车库顶栏: 金币钻石, 返回按钮, 库存的新物品标记
/// </summary>
public class TopBar : MonoBehaviour, MsgMediator
{
    /// <summary>
    /// 库存里新得到的物品数
    /// </summary>
    public static int inventoryNewCount;

    public Text goldTxt;
    public Text diamondTxt;
    public GameObject backBtn;
    public GameObject inventoryNewFlag;

    void Awake()
    {
        MsgFacade.registorMediator(this);
    }

    void Start()
    {
        updateNums();
        refreshNewState();
    }

    void OnDestroy()
    {
        MsgFacade.removeMediator(this);
    }

    public void updateNums()
    {
        goldTxt.text = LocalDB.gold.ToString();
        diamondTxt.text = LocalDB.diamond.ToString();
    }

    /// <summary>
    /// 重新数库存里的新物品
    /// </summary>
    public void refreshNewState()
    {
        inventoryNewCount = 0;
        XGlobal global = XGlobal.instance;
        LocalDB.UpStateCar[] carMods = { LocalDB.UpStateCar.BumpersF, LocalDB.UpStateCar.BumpersR, LocalDB.UpStateCar.Exhaust, LocalDB.UpStateCar.SideSkirts, LocalDB.UpStateCar.Hood, LocalDB.UpStateCar.TAIL };
        var mods = global.getDecalModDatas(false);
        mods.AddRange(global.getSingleModDatas(LocalDB.UpStateCar.WHEEL, null, false));
        mods.AddRange(global.getSingleModDatas(LocalDB.UpStateCar.NitroFx, null, false));
        mods.AddRange(global.getSingleModDatas(LocalDB.UpStateCar.License, null, false));
        foreach (XGameConfigs.Car car in XGameConfigs.instance.cars)
        {
            foreach (LocalDB.UpStateCar type in carMods)
            {
                mods.AddRange(global.getSingleModDatas(type, car.name, false));
            }
        }
        foreach (SingleModData mod in mods)
        {
            if (mod.checkNewState())
            {
                inventoryNewCount++;
            }
        }
        inventoryNewFlag.SetActive(inventoryNewCount > 0);
    }

    public void handleMsg(MsgType msgId, object body, Action action1, Action action2)
    {
        switch (msgId)
        {
            case MsgType.UpdateNums:
                updateNums();
                break;
            case MsgType.PlayCoinsAnimation:
                //金币钻石飞到顶栏后刷新数字
                CoinsAnimationData data = (CoinsAnimationData)body;
                Go.to(this, 0.5f, new GoTweenConfig()).setOnCompleteHandler(c =>
                {
                    updateNums();
                    if (data.completeAction != null)
                    {
                        data.completeAction();
                    }
                });
                break;
            case MsgType.SetTopBarActive:
                gameObject.SetActive((bool)body);
                break;
            case MsgType.SetBackBtnState:
                backBtn.SetActive((bool)body);
                break;
            case MsgType.RefreshTopBarNewState:
                refreshNewState();
                break;
        }
    }
}
