// Each test starts from an empty scene, the clock at zero and its own save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Server.Start();
        Engine.Reset();
        PlayerPrefs.Load();
        // as in a new process: no request or bundle load that an earlier test's teardown cut off counts as running, and
        // no HTTP helper destroyed by it is kept (IvyHttpHelper checks its instance by reference)
        EvvaraHttpHelper.totalRequestCount = 0;
        typeof(AssetBundleDownloadHelper).GetField("curLoadingLocalABCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
        typeof(IvyHttpHelper).GetField("_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    // the first scene, built and started as the start does
    protected static void LoadFirstScene()
    {
        Host.Scenes.Register();
        Host.Scenes.LoadFirst();
    }

    // the title's login buttons, once the car bundles are loaded, then the tourist login into the garage
    protected static void TouristLogin()
    {
        Assert.True(RunUntil(() => GameObject.Find("UIManager/stateUIParent/MainMenu/touristBtn") != null));
        Assert.True(Host.Commands.Click("UIManager/stateUIParent/MainMenu/touristBtn"));
    }

    // a returning player with this control, in the garage
    protected static void ToGarage(LocalDB.ControlMode mode)
    {
        LocalDB.updateInnerGameForceGuide(false);
        LocalDB.updateControlMode(mode);
        LoadFirstScene();
        TouristLogin();
    }

    static readonly HttpClient http = new HttpClient();

    // another player's request to the server stand-in, as the game would send it; its answer
    protected static string Post(string path, params string[] fields)
    {
        var form = new Dictionary<string, string>();
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        return http.PostAsync(RiseSdk.Instance.GetConfig(2) + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    // runs frames until the condition holds, at most the given simulated seconds
    protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0f; t < seconds; t += Engine.frameTime)
        {
            if (condition()) return true;
            Engine.Step();
        }
        return condition();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        Assert.Empty(Engine.errors);
    }
}
