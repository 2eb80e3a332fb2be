using System;
using UnityEngine;

/// <summary>
/// 车库里展示的车: 车的展示模型(standard)带 CarInGarage, 按存档的改装(ModParameter)装好
/// </summary>
public class CarView : MonoBehaviour, MsgMediator
{
    public static CarView Instance;

    /// <summary>
    /// 展示中的车的索引
    /// </summary>
    public int CurCarIdx { get; private set; }

    /// <summary>
    /// 展示中的车 (模型还没下载时为空)
    /// </summary>
    public Transform CurCarTrans { get; private set; }

    void Awake()
    {
        Instance = this;
        CurCarIdx = -1;
        MsgFacade.registorMediator(this);
    }

    void Start()
    {
        updateCurCar(LocalDB.curCarIdx, true);
    }

    // 模型下载好后展示出来
    void Update()
    {
        if (CurCarTrans == null && CurCarIdx >= 0 && XGameConfigs.instance.cars[CurCarIdx].standard != null)
        {
            updateCurCar(CurCarIdx, true, true, false);
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        MsgFacade.removeMediator(this);
    }

    /// <summary>
    /// 预览得到的改装件: 装到它的车上展示 (不存档)
    /// </summary>
    public void handleMsg(MsgType msgId, object body, Action action1, Action action2)
    {
        XGlobal.GoodData good = body as XGlobal.GoodData;
        LocalDB.UpStateCar? type = good == null ? null : XGlobal.getGoodModType(good.goodType);
        if (msgId != MsgType.ApplyGood || type == null)
        {
            return;
        }
        string modCar = string.IsNullOrEmpty(good.good_Value_Str) ? null : good.good_Value_Str;
        string carName = modCar ?? XGlobal.instance.getCarNameByIdx(CurCarIdx);
        updateCurCar(XGlobal.instance.getCarIdxByName(carName, CurCarIdx), false, true, false);
        SingleModData mod = XGlobal.instance.getSingleModDatas(type.Value, modCar, true).Find(m => m.saveKey == good.good_Value_Int);
        if (CurCarTrans != null && mod != null)
        {
            XGlobal.setCarMod(type.Value, mod.modIdx, CurCarTrans, true, carName);
        }
    }

    /// <summary>
    /// 展示一辆车. force: 同一辆车也重新生成; immediately: 不播换车过渡 (这里总是立即换车);
    /// save: 拥有的车成为当前车
    /// </summary>
    public void updateCurCar(int carIdx, bool force = false, bool immediately = false, bool save = true)
    {
        string carName = XGlobal.instance.getCarNameByIdx(carIdx);
        if (save && LocalDB.isCarUnlocked(carIdx, carName))
        {
            LocalDB.updateCurCarIdx(carIdx);
        }
        if (carIdx == CurCarIdx && CurCarTrans != null && !force)
        {
            return;
        }

        if (CurCarTrans != null)
        {
            Destroy(CurCarTrans.gameObject);
            CurCarTrans = null;
        }
        CurCarIdx = carIdx;
        UnityEngine.Object standard = XGameConfigs.instance.cars[carIdx].standard;
        if (standard == null)
        {
            return;
        }

        GameObject car = XUtils.Tools.Instantiate(standard, transform, Vector3.zero);
        CarInGarage carInGarage = car.GetComponent<CarInGarage>() ?? car.AddComponent<CarInGarage>();
        ModParameter mod = new ModParameter();
        mod.initPlayerMod(carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.Decal, mod.decalIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.COLOR, mod.colorIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.WHEEL, mod.wheelIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.BumpersF, mod.bumpersFIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.BumpersR, mod.bumpersRIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.Exhaust, mod.exhaustIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.Hood, mod.hoodIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.SideSkirts, mod.sideSkirtsIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.TAIL, mod.tailIdx, car.transform, true, carName);
        XGlobal.setCarMod(LocalDB.UpStateCar.License, mod.licenseIdx, car.transform, true, mod.licenseStr);
        XGlobal.setCarMod(LocalDB.UpStateCar.NitroFx, mod.nitroFxIdx, car.transform, true, carName);
        carInGarage.setCurCarNitroFxState(false);
        carInGarage.setCarSmokeState(LocalDB.getCarStartMaintainTime(carName) > 0);
        CurCarTrans = car.transform;
    }
}
