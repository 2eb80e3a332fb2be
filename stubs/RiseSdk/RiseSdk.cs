// Publisher SDK stand-in (Ivy "RiseSdk": ads, billing, Facebook sign-in, remote config, analytics), not rebuilt.
// No reward video or interstitial is available, billing answers unpaid, sign-in refuses; results come back on the next frame
// through RiseSdkListener as the real SDK's do. Analytics and toasts are logged. GetConfig(2), the game server's
// base address, is the setting GAME_SERVER_URL (default http://127.0.0.1:5055); the network is online unless the
// setting GAME_NETWORK is "none".
// Test-only: rewardAdAvailable and loginSucceeds change those answers. Only a test's own call
// sets them (and resets them); the game and the start never do.
using System;
using UnityEngine;

public sealed class RiseSdk
{
    public enum AdEventType { LOADED }
    public enum NetworkStatus { REACHABLE = 1 }
    public enum SnsEventType { LOGIN, LOGOUT }


    static RiseSdk instance;
    public static RiseSdk Instance { get { return instance ?? (instance = new RiseSdk()); } }

    // test-only switches, see the top of this file
    public bool rewardAdAvailable;
    public bool loginSucceeds;

    bool loggedIn;

    public string GetConfig(int configId)
    {
        switch (configId)
        {
            case 1: return "1";
            case 2: return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5055";
            case 8: return "1";
            default: return "";
        }
    }
    public string GetExtraData() { return ""; }
    public bool IsNetworkConnected() { return Application.internetReachability != NetworkReachability.NotReachable; }

    // ads
    public bool HasRewardAd() { return rewardAdAvailable; }
    public void ShowRewardAd(int rewardId)
    {
        bool shown = rewardAdAvailable;
        Later(() => RiseSdkListener.RaiseRewardAd(shown, rewardId));
    }
    public bool HasInterstitial(string placement) { return false; }
    public void ShowInterstitial(string placement) { Debug.Log("RiseSdk ShowInterstitial " + placement); }
    public void CloseBanner() { }
    public void CloseNativeAd(string tag) { }

    // billing
    public void Pay(int billingId) { Debug.Log("RiseSdk Pay " + billingId + ": unpaid"); }
    public void RestorePayments() { Debug.Log("RiseSdk RestorePayments: nothing paid, nothing restored"); }

    // Facebook sign-in
    public bool IsLogin() { return loggedIn; }
    public void Login()
    {
        bool ok = loginSucceeds;
        Later(() =>
        {
            loggedIn = ok;
            RiseSdkListener.RaiseSns(SnsEventType.LOGIN, ok);
        });
    }
    public void Logout()
    {
        loggedIn = false;
        Later(() => RiseSdkListener.RaiseSns(SnsEventType.LOGOUT, true));
    }
    public string Me() { return ""; }
    public string GetMePictureURL() { return ""; }

    // analytics and the rest
    public void TrackEvent(string category, string action, string label, int value)
    {
        Debug.Log("RiseSdk TrackEvent: " + category + ", " + action + ", " + label + ", " + value);
    }
    public void Toast(string message) { Debug.Log("RiseSdk Toast: " + message); }
    public void Share() { Debug.Log("RiseSdk Share"); }
    public void Rate() { Debug.Log("RiseSdk Rate"); }
    public void GetApp(string packageName) { Debug.Log("RiseSdk GetApp: " + packageName); }

    static void Later(Action action) { Engine.Schedule(0f, action); }
}

public static class RiseSdkListener
{
    public static event Action<RiseSdk.NetworkStatus> OnNetworkStatusChanged;
    public static event Action<RiseSdk.AdEventType, int, string, int> OnAdEvent;
    public static event Action<bool, int> OnRewardAdEvent;
    public static event Action<RiseSdk.SnsEventType, bool> OnSNSEvent;

    internal static void RaiseRewardAd(bool success, int rewardId) { OnRewardAdEvent?.Invoke(success, rewardId); }
    internal static void RaiseSns(RiseSdk.SnsEventType type, bool success) { OnSNSEvent?.Invoke(type, success); }
}
