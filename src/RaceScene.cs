using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 比赛场景: 玩家车, AI车, 障碍车, 操控方式, 实时排名, 开赛与淘汰赛, 赛事比赛的对手
/// </summary>
public class RaceScene : MonoBehaviour
{
    public static RaceScene instance;

    /// <summary>
    /// 开场镜头路径 (XRoadSystem.startCamPath)
    /// </summary>
    [System.Serializable]
    public class CameraPath
    {
        public CameraPathEventCallBack callBack;
    }

    public XCarController playerCarEngine;
    public Cubemap[] cubemaps;
    public float rainRoadSmoothness;
    public float normalRoadSmoothness;
    public bool isNight;
    public Camera mapCamera;

    //界面上的操控: 方向键, 漂移(刹车)键, 氮气键, 自动驾驶时的漂移键, 重力感应
    public XCarInput steerLeftInput;
    public XCarInput steerRightInput;
    public XCarInput driftInput;
    public XCarInput nitroInput;
    public XCarInput autoDriveDriftInput;
    public XCarTiltInput tiltInput;

    private List<XCarController> aiCars = new List<XCarController>();
    private List<XAICar> obstacleCars = new List<XAICar>();
    private float eliminationTimer;

    void Awake()
    {
        instance = this;
        foreach (XCarController car in FindObjectsOfType<XCarController>())
        {
            XAICar ai = car.GetComponent<XAICar>();
            if (ai == null)
            {
                playerCarEngine = car;
            }
            else if (ai.obstacleAI)
            {
                obstacleCars.Add(ai);
            }
            else
            {
                aiCars.Add(car);
            }
        }

        //玩家车: 存档里的车和等级
        playerCarEngine.carName = XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx);
        playerCarEngine.playerName = XGlobal.getPlayerName();
        setCarData(playerCarEngine, XUser.instance.GetCarData(LocalDB.curCarIdx));
        //AI车: 按本局赛车的顺序
        XGameConfigs.Racer[] racers = getRacers();
        for (int i = 0; i < aiCars.Count && i < racers.Length; i++)
        {
            XUser.CarData data = new XUser.CarData(racers[i]);
            aiCars[i].carName = data.carName;
            aiCars[i].playerName = racers[i].name;
            setCarData(aiCars[i], data);
        }
    }

    /// <summary>
    /// 赛事比赛的对手是AI假玩家 (没有赛道记录, 由AI车代替)
    /// </summary>
    public static bool opponentIsAI()
    {
        return XGlobal.eventType == XGlobal.EventType.Casino ? XGlobal.eventCasinoRacerIsAI : XGlobal.instance.IsAIPlayer(XGlobal.instance.opponentPlayer);
    }

    /// <summary>
    /// 本局的AI赛车: 比赛配置的; 赛事比赛只有AI假玩家对手的一辆
    /// </summary>
    public static XGameConfigs.Racer[] getRacers()
    {
        if (!XGlobal.eventRacing)
        {
            return XGlobal.instance.curCfgMatch.racers;
        }
        if (!opponentIsAI())
        {
            return new XGameConfigs.Racer[0];
        }
        return new[] { XGlobal.eventType == XGlobal.EventType.Casino ? XGlobal.instance.dummyAICasinoRacer : XGlobal.instance.getRacerByParsePlayer(XGlobal.instance.opponentPlayer) };
    }

    void Start()
    {
        initControl();
        //赛事比赛: 对手的赛道记录回放成一辆车
        if (XGlobal.eventRacing && !opponentIsAI())
        {
            PlayerRecord.Instance.initCar();
            PlayerRecord.Instance.setOpponentCarToStartPos();
        }
    }

    //引擎使用的属性: 最大速度, 0-100km/h加速时间换算的加速度, 氮气额外速度, 转向角
    void setCarData(XCarController car, XUser.CarData data)
    {
        car.topSpeedKPH = data.RealTopSpeed;
        car.maxAcceleration = 100f / 3.6f / data.RealAcc;
        car.nitroAddMaxSpeed = data.RealNosSpeed;
        car.maxSteerAngle = data.RealHandle;
    }

    /// <summary>
    /// 按设置的操控方式接上玩家车的输入
    /// </summary>
    void initControl()
    {
        LocalDB.ControlMode mode = LocalDB.controlMode;
        bool tilt = mode == LocalDB.ControlMode.Tilt;
        bool autoDrive = mode == LocalDB.ControlMode.AutoDrive;
        steerLeftInput.gameObject.SetActive(!tilt);
        steerRightInput.gameObject.SetActive(!tilt);
        tiltInput.gameObject.SetActive(tilt);
        driftInput.gameObject.SetActive(!autoDrive);
        autoDriveDriftInput.gameObject.SetActive(autoDrive);

        playerCarEngine.inputSteerL = tilt ? tiltInput.leftInput : steerLeftInput;
        playerCarEngine.inputSteerR = tilt ? tiltInput.rightInput : steerRightInput;
        playerCarEngine.inputBrake = driftInput;
        playerCarEngine.inputNitro = nitroInput;
        playerCarEngine.inputAutoDriveDrift = autoDriveDriftInput;
        playerCarEngine.GetComponent<XCar>().updateAutoDriveState(autoDrive);
    }

    void Update()
    {
        if (!GameUI.isReady || GameUI.gamePaused || GameUI.levelComplete)
            return;
        XCarController[] racers = getAllRankedRacers();
        for (int i = 0; i < racers.Length; i++)
        {
            racers[i].updateRankIdx(i + 1);
        }
        if (XGlobal.eventRacing && !opponentIsAI())
        {
            playerCarEngine.updateRankIdx(PlayerRecord.Instance.checkMyselfRank(getPlayerCarNodeCount(), getPlayerCarTargetNodeDis10()));
        }
        if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.Elimination && playerCarEngine.car.enabled)
        {
            eliminationTimer += Time.deltaTime;
            if (eliminationTimer >= XGlobal.XReadOnly.ELIMINATION_TIME)
            {
                eliminationTimer = 0f;
                eliminateLast(racers);
            }
        }
    }

    /// <summary>
    /// 淘汰赛: 每隔一段时间淘汰最后一名, 玩家被淘汰或只剩玩家时比赛结束
    /// </summary>
    void eliminateLast(XCarController[] racers)
    {
        for (int i = racers.Length - 1; i >= 0; i--)
        {
            if (!racers[i].eliminated)
            {
                racers[i].elimination();
                break;
            }
        }
        if (!playerCarEngine.eliminated && aiCars.TrueForAll(car => car.eliminated))
        {
            playerCarEngine.elimination();
        }
    }

    /// <summary>
    /// 点击加载画面后开赛: 开场镜头, 倒计时, 出发
    /// </summary>
    public void StartRacing()
    {
        CameraPath path = XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.OneVsOne
            ? XRoadSystem.instance.startCamPath_OneVsOne : XRoadSystem.instance.startCamPath;
        if (path != null && path.callBack != null)
        {
            path.callBack.startShowCameraPath(XCarCamera.instance.trans, countDown);
        }
        else
        {
            countDown();
        }
    }

    void countDown()
    {
        AudioPlayer.Instance.playSound(XGlobal.GameSound.RaceStart.ToString());
        StartCoroutine(DelayInvoke.start(() =>
        {
            GameUI.isReady = true;
            playerCarEngine.resetInputNitro();
            playerCarEngine.readyGo();
            if (XGlobal.eventRacing)
            {
                //开始记录自己的赛道, 回放对手的
                PlayerRecord.Instance.updateStartState(true);
            }
            foreach (XCarController car in aiCars)
            {
                car.readyGo();
            }
        }, 3f));
    }

    public XCarController getAICarControl(int idx)
    {
        return aiCars[idx];
    }

    public int getAICarsCount()
    {
        return aiCars.Count;
    }

    /// <summary>
    /// 按圈数, 本圈经过的节点数, 离目标节点的距离排名, [0]为第一名; 到终点的按到达先后 (到终点时总用时停止)
    /// </summary>
    public XCarController[] getAllRankedRacers()
    {
        List<XCarController> racers = new List<XCarController>(aiCars);
        racers.Add(playerCarEngine);
        int finishLap = XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.Elimination ? int.MaxValue : XGlobal.instance.curCfgMatch.lap;
        racers.Sort((a, b) =>
        {
            if (a.getCurLap() >= finishLap && b.getCurLap() >= finishLap)
                return a.totalRunTime.CompareTo(b.totalRunTime);
            if (a.getCurLap() != b.getCurLap())
                return b.getCurLap().CompareTo(a.getCurLap());
            if (a.curLapDetectList.Count != b.curLapDetectList.Count)
                return b.curLapDetectList.Count.CompareTo(a.curLapDetectList.Count);
            return targetNodeDis(a).CompareTo(targetNodeDis(b));
        });
        return racers.ToArray();
    }

    float targetNodeDis(XCarController car)
    {
        return Vector3.Distance(car.trans.position, XRoadSystem.instance.pathNodes[car.curTargetIdx].position);
    }

    public int getPlayerCarNodeCount()
    {
        return playerCarEngine.curLapDetectList.Count;
    }

    public int getPlayerCarTargetNodeDis10()
    {
        return (int)(targetNodeDis(playerCarEngine) * 10);
    }

    public void setMapCamState(bool state)
    {
        if (mapCamera != null)
            mapCamera.enabled = state;
    }

    /// <summary>
    /// 玩家每过一圈, 障碍车重新出现
    /// </summary>
    public void resetAllObstacleCar()
    {
        foreach (XAICar car in obstacleCars)
        {
            car.resetObstacleCar(true);
        }
    }
}
