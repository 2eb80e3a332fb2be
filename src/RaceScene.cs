using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 比赛场景: 玩家车, AI车, 障碍车, 实时排名与开赛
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
    }

    public XCarController playerCarEngine;
    public Cubemap[] cubemaps;
    public float rainRoadSmoothness;
    public float normalRoadSmoothness;
    public bool isNight;
    public Camera mapCamera;

    private List<XCarController> aiCars = new List<XCarController>();
    private List<XAICar> obstacleCars = new List<XAICar>();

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
    }

    /// <summary>
    /// 点击加载画面后开赛
    /// </summary>
    public void StartRacing()
    {
        GameUI.isReady = true;
        playerCarEngine.resetInputNitro();
        playerCarEngine.readyGo();
        foreach (XCarController car in aiCars)
        {
            car.readyGo();
        }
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
    /// 按圈数, 本圈经过的节点数, 离下一节点的距离排名, [0]为第一名
    /// </summary>
    public XCarController[] getAllRankedRacers()
    {
        List<XCarController> racers = new List<XCarController>(aiCars);
        racers.Add(playerCarEngine);
        racers.Sort((a, b) =>
        {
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
        Transform[] nodes = XRoadSystem.instance.pathNodes;
        return Vector3.Distance(car.trans.position, nodes[(car.curTargetIdx + 1) % nodes.Length].position);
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
