// The race scenes (London, where the tutorial runs, NewYork and Tokyo): the stand-in for their scene files. One plain
// road serves them all: a closed loop of path nodes on flat ground between walls, its start line (the EndFlag item),
// the start camera path, the cars of the current race on the starting grid (the save's car, the race's AI racers:
// the match's, or an event's AI opponent), the race camera, the HUD GameUI with its dialogs and UIManager with the
// maintain popup. In London, the tutorial's guide triggers.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public static readonly string[] RaceScenes = { XGlobal.XReadOnly.GUIDE_SCENE, "NewYork", "Tokyo" };

        const float Straight = 150f, Radius = 80f, HalfWidth = 12f;

        static void BuildRace()
        {
            XGameConfigs.Match match = XGlobal.instance.curCfgMatch;
            // the car's effect prefabs, whose children the cars look up
            Prefab.Child((GameObject)Resources.Load("CarEffect"), "NitroBlue");
            Prefab.Child((GameObject)Resources.Load("CarEffect"), "NitroYellow");
            foreach (string fx in new[] { "TopSpeed", "Nitro1", "Nitro2" }) Prefab.Child((GameObject)Resources.Load("FastSpeedFx"), fx);

            XRoadSystem road = Road(match.antiClockwise);
            Transform[] nodes = road.pathNodes;
            Vector3 forward = (nodes[road.GetNextIndex(0)].position - nodes[0].position).normalized;
            Vector3 right = Vector3.Cross(Vector3.up, forward);

            // the starting grid behind the start line, two abreast
            var grid = new GameObject("StartingPoint");
            road.startingPoints = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                Transform point = Prefab.Child(grid, "Point " + i).transform;
                point.position = nodes[0].position - forward * (10f + 8f * (i / 2)) + right * (i % 2 == 0 ? -4f : 4f);
                point.rotation = Quaternion.LookRotation(forward);
                road.startingPoints[i] = point;
            }
            Item endFlag = Trigger<Item>("EndFlag", nodes[0].position, forward, LayerMask.NameToLayer("Item"));
            endFlag.iType = Item.ItemType.EndFlag;
            Prefab.Child(endFlag.gameObject, "display/LAP2");
            Prefab.Child(endFlag.gameObject, "display/FINISH");
            Prefab.Child(endFlag.gameObject, "display").SetActive(false);

            var camPath = new GameObject("StartCamPath");
            camPath.AddComponent<CameraPath>().eventList.Add(new CameraPathEvent { percent = 1f, methodName = "cameraPathComplete" });
            camPath.AddComponent<CameraPathAnimator>().animationTime = 3f;
            road.startCamPath = road.startCamPath_OneVsOne = new RaceScene.CameraPath { callBack = camPath.AddComponent<CameraPathEventCallBack>() };

            Car(XGameConfigs.instance.cars[LocalDB.curCarIdx].carRacePrefabName, road.startingPoints[match.playerStartIdx], false);
            XGameConfigs.Racer[] racers = RaceScene.getRacers();
            for (int i = 0, slot = 0; i < racers.Length; i++, slot++)
            {
                if (slot == match.playerStartIdx) slot++;
                Car(XGameConfigs.instance.cars[racers[i].carIndex].carRacePrefabName, road.startingPoints[slot], true);
            }

            // the traffic: obstacle cars spread along the road, each driving its config's way (an event's match, a copy,
            // holds none)
            road.obstacleAiCarPoints = new GameObject("ObstacleAiCarPoints").transform;
            for (int i = 0; match.obstacleAiCars != null && i < match.obstacleAiCars.Length; i++)
            {
                Transform point = Prefab.Child(road.obstacleAiCarPoints.gameObject, "Point " + i).transform;
                Transform node = nodes[(i + 1) * nodes.Length / (match.obstacleAiCars.Length + 1)];
                point.position = node.position;
                XAICar obstacle = Car("ObstacleCar", point, true).GetComponent<XAICar>();
                obstacle.obstacleAI = true;
                obstacle.clockwise = match.obstacleAiCars[i].clockwise;
                obstacle.detectable = match.obstacleAiCars[i].detectable;
            }

            XCarCamera cam = new GameObject("CarCamera").AddComponent<XCarCamera>();
            GameObject sceneCam = Prefab.Child(cam.gameObject, "SceneCamera");
            foreach (System.Type t in new[] { typeof(Camera), typeof(CC_RadialBlur), typeof(CC_PhotoFilter), typeof(CC_Grayscale), typeof(BloomPro) })
                sceneCam.AddComponent(t);
            Prefab.Child(cam.gameObject, "SpeedBarCamera").AddComponent<Camera>();
            cam.completeFx = new Transform[0];
            Inspector(cam, "Config/XCarCamera");

            RaceScene race = new GameObject("RaceScene").AddComponent<RaceScene>();
            GameUI ui = Hud(race);
            // the maintain popup over the race (a worn car after an event race), under the UIManager whose Init registers it
            new GameObject("UICamera").AddComponent<Camera>();
            Maintain(Parent(Prefab.Create<UIManager>("UIManager"), "popupUIParent"));
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == XGlobal.XReadOnly.GUIDE_SCENE) Guides(road);
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        // a stadium: two straights joined by half circles, path nodes every 50 m on the straights and 30 degrees on
        // the bends, walls on both sides and the ground under all of it
        static XRoadSystem Road(bool antiClockwise)
        {
            var go = new GameObject("Road");
            var points = new System.Collections.Generic.List<Vector3>();
            for (float z = 0f; z < Straight; z += 50f) points.Add(new Vector3(Radius, 0f, z));
            for (int a = 0; a < 180; a += 30) points.Add(new Vector3(Radius * Mathf.Cos(a * Mathf.Deg2Rad), 0f, Straight + Radius * Mathf.Sin(a * Mathf.Deg2Rad)));
            for (float z = Straight; z > -Straight; z -= 50f) points.Add(new Vector3(-Radius, 0f, z));
            for (int a = 180; a < 360; a += 30) points.Add(new Vector3(Radius * Mathf.Cos(a * Mathf.Deg2Rad), 0f, -Straight + Radius * Mathf.Sin(a * Mathf.Deg2Rad)));
            for (float z = -Straight; z < 0f; z += 50f) points.Add(new Vector3(Radius, 0f, z));

            var nodes = new Transform[points.Count];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = Prefab.Child(go, "PathNode " + i).transform;
                nodes[i].position = points[i];
            }
            var walls = new GameObject("RoadSide");
            for (int i = 0; i < nodes.Length; i++)
            {
                Vector3 a = points[i], b = points[(i + 1) % points.Count];
                foreach (float side in new[] { -1f, 1f })
                {
                    Vector3 from = a + Normal(points, i) * side * (HalfWidth + 0.5f), to = b + Normal(points, i + 1) * side * (HalfWidth + 0.5f);
                    GameObject wall = Prefab.Child(walls, "Wall " + i + (side < 0 ? "L" : "R"));
                    wall.layer = LayerMask.NameToLayer("RoadSide");
                    wall.tag = "RoadSide";
                    wall.transform.position = (from + to) * 0.5f + Vector3.up * 1.5f;
                    wall.transform.rotation = Quaternion.LookRotation(to - from);
                    wall.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, Vector3.Distance(from, to) + 2f);
                }
            }
            var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Road") };
            BoxCollider box = ground.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, -0.5f, 0f);
            box.size = new Vector3(2f * (Radius + 50f), 1f, 2f * (Straight + Radius + 50f));

            go.AddComponent<Spline>();
            XRoadSystem road = go.AddComponent<XRoadSystem>();
            road.pathNodes = nodes;
            road.antiClockwise = antiClockwise;
            return road;
        }

        // the outward side of the loop at a path node
        static Vector3 Normal(System.Collections.Generic.List<Vector3> points, int i)
        {
            int n = points.Count;
            Vector3 along = points[(i + 1) % n] - points[(i + n - 1) % n];
            return Vector3.Cross(Vector3.up, along).normalized;
        }

        // a trigger box across the road
        static T Trigger<T>(string name, Vector3 at, Vector3 forward, int layer) where T : Component
        {
            var go = new GameObject(name) { layer = layer };
            go.transform.position = at + Vector3.up * 2f;
            go.transform.rotation = Quaternion.LookRotation(forward);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(HalfWidth * 2f, 4f, 1f);
            return Prefab.Add<T>(go);
        }

        // a car as its prefab holds it: the body's collider, four wheels with their suspensions, the turning
        // centres, the minimap dot, and XPlayerCar or XAICar driving XCarController
        public static XCarController Car(string name, Transform start, bool ai)
        {
            var go = new GameObject(name) { layer = LayerMask.NameToLayer("Vehicle") };
            go.transform.position = start.position;
            go.transform.rotation = start.rotation;
            go.AddComponent<Rigidbody>().mass = 1200f;
            GameObject body = Prefab.Child(go, "CarBody");
            Prefab.Child(body, "Shadow");
            GameObject meshes = Prefab.Child(body, "Meshes");
            meshes.layer = go.layer;
            BoxCollider box = meshes.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.6f, 0f);
            box.size = new Vector3(1.8f, 0.8f, 4.2f);

            XCar car = ai ? go.AddComponent<XAICar>() : (XCar)go.AddComponent<XPlayerCar>();
            car.carBody = body.transform;
            XCarController engine = go.GetComponent<XCarController>();
            engine.car = car;
            engine.trans = go.transform;
            engine.carBody = body.transform;
            engine.bodyRenderer = Prefab.Child(meshes, "Body").AddComponent<MeshRenderer>();
            engine.glassRenderer = Prefab.Child(meshes, "Glass").AddComponent<MeshRenderer>();
            foreach (string wheel in new[] { "FL", "FR", "RL", "RR" })
            {
                var at = new Vector3(wheel[1] == 'L' ? -0.8f : 0.8f, 0.35f, wheel[0] == 'F' ? 1.3f : -1.3f);
                Set(engine, "wheel" + wheel, Place(go, "Wheel" + wheel, at));
                Transform suspension = Place(go, "Suspension" + wheel, at + Vector3.up * 0.15f);
                WheelCollider collider = suspension.gameObject.AddComponent<WheelCollider>();
                collider.radius = 0.35f;
                XWheelSuspension suspensionScript = suspension.gameObject.AddComponent<XWheelSuspension>();
                suspensionScript.wCollider = collider;
                Set(engine, "suspension" + wheel, suspensionScript);
            }
            engine.COM = Place(go, "COM", Vector3.up * 0.3f);
            engine.frontRotateCenter = Place(go, "FrontRotateCenter", Vector3.forward * 1.3f);
            engine.backRotateCenter = Place(go, "BackRotateCenter", Vector3.forward * -1.3f);
            Prefab.Child(go, "MapCarPoint").AddComponent<MeshRenderer>();
            Inspector(engine, "Config/XCarController");
            Prefab.Add<XCarController>(go);
            Prefab.Add(go, car.GetType());
            return engine;
        }

        static Transform Place(GameObject parent, string name, Vector3 localPosition)
        {
            Transform t = Prefab.Child(parent, name).transform;
            t.localPosition = localPosition;
            return t;
        }

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field).SetValue(target, value);
        }

        // the HUD: the race's texts and tips, the controls (steer, drift, nitro, the auto-drive drift, the tilt),
        // the in-race guide with its guide posts, and the dialogs: results, rating, event rating, spin lottery
        static GameUI Hud(RaceScene race)
        {
            var hud = new GameObject("GameUI");
            GameUI ui = hud.AddComponent<GameUI>();
            Transform t = hud.transform;
            ui.tips = new GameObject[System.Enum.GetNames(typeof(GameUI.TipType)).Length];
            for (int i = 0; i < ui.tips.Length; i++)
            {
                ui.tips[i] = Prefab.Child(Prefab.Child(hud, "Tips"), ((GameUI.TipType)i).ToString());
                ui.tips[i].SetActive(false);
            }
            race.steerLeftInput = Control(hud, "LeftBtn");
            race.steerRightInput = Control(hud, "RightBtn");
            race.driftInput = Control(hud, "DriftBtn");
            race.nitroInput = Control(hud, "NitroBtn");
            ui.nitroBtn = race.nitroInput.GetComponent<Button>();
            race.autoDriveDriftInput = Control(hud, "AutoDriftBtn");
            GameObject tilt = Prefab.Child(hud, "Tilt");
            race.tiltInput = tilt.AddComponent<XCarTiltInput>();
            race.tiltInput.leftInput = Prefab.Child(tilt, "Left").AddComponent<XCarInput>();
            race.tiltInput.rightInput = Prefab.Child(tilt, "Right").AddComponent<XCarInput>();
            Prefab.Child(hud, "reverseTip").SetActive(false);
            ui.guideTxt = Prefab.Child(hud, "GuideTxt").AddComponent<Text>();
            ui.guideTxt.gameObject.AddComponent<I2.Loc.Localize>();
            ui.guideTxt.gameObject.SetActive(false);
            ui.innerGuideManager = Prefab.Create<InnerGameGuideManager>("InnerGameGuide", t);
            foreach (string post in System.Enum.GetNames(typeof(GuidePostType)))
                Prefab.Child(ui.innerGuideManager.gameObject, post).SetActive(false);

            RaceOverDlg over = UI<RaceOverDlg>(t, "RaceOverDlg", UIType.Popup, "onClick", "BtnNext", "BtnBack", "BtnShare");
            over.gameObject.AddComponent<Animator>();
            Prefab.Child(over.bestTimeTxt.gameObject, "New");
            foreach (string path in new[] { "BtnReplay", "Complete/Win_text", "Complete/Lose_text" }) Prefab.Child(over.gameObject, path);
            // the activity race's way back, shown only after one
            over.transform.Find("BtnBack").gameObject.SetActive(false);
            for (int i = 0; i < 6; i++)
            {
                GameObject row = Prefab.Child(over.gameObject, "Ranks/Rank" + (i + 1));
                foreach (string label in new[] { "Lab-Time", "Lab-Player", "Lab-Car", "Lab-Rank" }) Prefab.Child(row, label).AddComponent<Text>();
                Prefab.Child(row, "Lab-Rank").GetComponent<Text>().text = (i + 1).ToString();
                Prefab.Child(row, "Select");
                over.rankList.Add(row.transform);
            }
            ui.raceOverDlg = over;
            RatingDlg rating = UI<RatingDlg>(t, "RatingDlg", UIType.Popup, "onClick", "BtnNext");
            rating.goSpinLotteryBtn.name = "GoSpinLottery";
            Prefab.Wire(rating, "onClick", "GoSpinLottery");
            rating.stars = new[] { Prefab.Child(rating.gameObject, "Stars/1"), Prefab.Child(rating.gameObject, "Stars/2"), Prefab.Child(rating.gameObject, "Stars/3") };
            ui.ratingDlg = rating;
            ui.eventRatingDlg = EventRating(t);
            ui.spinLotteryDlg = UI<SpinLotteryDlg>(t, "SpinLotteryDlg", UIType.Popup, null);
            Prefab.Add<GameUI>(hud);
            return ui;
        }

        // the event race's results: the race panel, the event level bar, the reward to claim (variantB), the board
        // around the player, and the casino's settlement
        static EventRatingDlg EventRating(Transform hud)
        {
            EventRatingDlg dlg = UI<EventRatingDlg>(hud, "EventRatingDlg", UIType.Popup, "onClick", "BtnRestart", "Panel/UpgradeBtn");
            dlg.nextBtn.name = "BtnNext";
            dlg.goSpinLotteryBtn.name = "GoSpinLottery";
            Prefab.Wire(dlg, "onClick", "BtnNext", "GoSpinLottery");
            Prefab.Child(dlg.goSpinLotteryBtn, "VideoMask");
            dlg.transform.Find("Panel").gameObject.AddComponent<Animator>();
            foreach (string path in new[] { "CasinoReward/Coins", "CasinoReward/Lost", "CasinoReward/Win" }) Prefab.Child(dlg.rankPanel.gameObject, path);
            Prefab.Child(dlg.rankPanel.gameObject, "CasinoReward/Num").AddComponent<Text>();
            Prefab.Child(dlg.bestTimeTxt.gameObject, "New");
            foreach (string path in new[] { "BtnNext/RewardBg/Text", "Double/RewardBg/Text" }) Prefab.Child(dlg.variantB, path).AddComponent<Text>();
            foreach (string path in new[] { "Double/x2", "Double/+5Diamond", "BtnDouble/VideoMask" }) Prefab.Child(dlg.variantB, path);
            OnClick(dlg.variantB.transform.Find("BtnNext"), dlg.onNormalClaimClick);
            OnClick(dlg.variantB.transform.Find("BtnDouble"), dlg.onVarianBDoubleClick);
            Prefab.Child(dlg.gameObject, "AnimationBg1").AddComponent<Image>();
            dlg.rewardNumTxt.transform.SetParent(Prefab.Child(dlg.gameObject, "Reward").transform, false);
            dlg.myselfItem.gameObject.AddComponent<LayoutElement>();
            RatePos(dlg.myselfItem.gameObject, dlg);
            RatePos(dlg.rankChangeAnimationItem.gameObject, dlg);
            dlg.verticalScroll.prefabSource.prefabName = "RatePosItem";
            GameObject item = Resources.Load<GameObject>("RatePosItem");
            if (item.GetComponent<RatePosItem>() == null) RatePos(item, dlg);
            if (item.GetComponent<LayoutElement>() == null) item.AddComponent<LayoutElement>();
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 20f);
            return dlg;
        }

        // a row of the board: its name text with the VIP effects and its level star
        static void RatePos(GameObject go, EventRatingDlg dlg)
        {
            RatePosItem item = go.GetComponent<RatePosItem>() ?? go.AddComponent<RatePosItem>();
            item.eventRatingDlg = dlg;
            Prefab.Add<RatePosItem>(go);
            foreach (System.Type t in new[] { typeof(UiEffect.BlendColor), typeof(UiEffect.GradientColor), typeof(Outline) })
                item.playerNameTxt.gameObject.AddComponent(t);
            Prefab.Child(item.topStar.gameObject, "StarNum").AddComponent<Text>();
        }

        // a HUD button that drives an XCarInput while it is held
        static XCarInput Control(GameObject hud, string name)
        {
            GameObject button = Prefab.Child(hud, name);
            button.AddComponent<Button>();
            return button.AddComponent<XCarButtonInput>();
        }

        // the tutorial's guide steps at path nodes in the race's order, and a guide post before the first bend
        static void Guides(XRoadSystem road)
        {
            var steps = new[] { (2, GuideItem.GuideType.Welcome), (5, GuideItem.GuideType.TurnLeft), (11, GuideItem.GuideType.Drift),
                (15, GuideItem.GuideType.Nitro1), (18, GuideItem.GuideType.Nitro2), (22, GuideItem.GuideType.GuideEnd) };
            foreach (var (step, type) in steps)
                Along<GuideItem>(road, step, "Guide " + type, 0).guideType = type;
            Item post = Along<Item>(road, 4, "GuidePost", LayerMask.NameToLayer("Item"));
            post.iType = Item.ItemType.GuidePost;
            post.guidePostType = GuidePostType.Drift;
        }

        // a trigger at the path node this many steps after the start line
        static T Along<T>(XRoadSystem road, int steps, string name, int layer) where T : Component
        {
            int node = 0;
            for (int i = 0; i < steps; i++) node = road.GetNextIndex(node);
            Vector3 at = road.pathNodes[node].position;
            return Trigger<T>(name, at, road.pathNodes[road.GetNextIndex(node)].position - at, layer);
        }
    }
}
