// The scene builders: the stand-in for the game's scene files. Each builds the objects of one scene as Unity
// would load them, with the prefab builder filling their serialized fields.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public const string First = "Main";

        public static void Register()
        {
            Engine.RegisterScene(First, BuildFirst);
        }

        // loads the first scene and runs its first frame
        public static void LoadFirst()
        {
            SceneManager.LoadScene(First);
            Engine.Step();
            Engine.Step();
        }

        static void BuildFirst()
        {
            Prefab.Create<XGamePrefabs>("XGamePrefabs");
            var uiRoot = new GameObject("UIRoot");
            uiRoot.AddComponent<Canvas>();
            Transform tips = Prefab.Child(uiRoot, "Tips").transform;
            Tip<QuitGameTip>(tips, "QuitGame", "YesBtn", "NoBtn");
            Tip<LicenseTip>(tips, "License", "CloseBtn");
            Tip<NeedCarTip>(tips, "NeedCar", "CloseBtn");
            Tip<SeasonLimitedTip>(tips, "SeasonLimited", "BtnClose");
            Tip<ServerCrashTip>(tips, "ServerCrash", "BtnClose");
            Tip<UpdateApkTip>(tips, "UpdateApk", "BtnUpdate", "BtnLater", "CloseBtn");
        }

        // a tip as its prefab holds it: inactive, named, its buttons wired to OnClick(GameObject)
        public static T Tip<T>(Transform parent, string name, params string[] buttons) where T : BaseTip
        {
            T tip = Prefab.Create<T>(name, parent);
            tip.uiName = name;
            tip.uIType = UIType.Tip;
            Prefab.Wire(tip, "OnClick", buttons);
            tip.gameObject.SetActive(false);
            return tip;
        }
    }
}
