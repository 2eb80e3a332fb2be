// Unity engine stand-in: Application. persistentDataPath is the folder named by the setting GAME_DATA_PATH
// (default: "persistent" under the working directory); internetReachability comes from the setting GAME_NETWORK
// ("none" for no network).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get { return true; } }
        public static bool quitRequested { get; internal set; }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        static string createdPath;
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                if (path != createdPath) Directory.CreateDirectory(createdPath = path);
                return path;
            }
        }
        public static string dataPath { get { return Resources.Root; } }
        public static string streamingAssetsPath { get { return Path.Combine(Resources.Root, "StreamingAssets"); } }
        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("GAME_NETWORK") == "none"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application.Quit");
        }
        internal static void RaiseLog(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
    }
}
