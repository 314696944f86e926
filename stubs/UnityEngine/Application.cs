// Stand-in for the Unity engine (UnityEngine.Application, AsyncOperation): answers as an Android build;
// level loads are queued to the end of the frame and carried out by Engine through its SceneLoader hook.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback _logCallback;

        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform the game is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get { return Engine.Levels.IndexOf(loadedLevelName); } }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath { get { return Directory.CreateDirectory(Engine.PersistentDataPath).FullName; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "..", "cache")).FullName; } }

        public static void RegisterLogCallback(LogCallback handler) { _logCallback = handler; }
        /// <summary>
        /// Only records the address in Engine.OpenedUrls here, where Unity opens it in the browser
        /// or the matching app.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
        public static void Quit() { Engine.QuitRequested = true; Engine.Broadcast("OnApplicationQuit", null); }

        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static void LoadLevel(int index) { LoadLevel(index < Engine.Levels.Count ? Engine.Levels[index] : index.ToString()); }
        public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true); }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _additive;
        public bool isDone { get; internal set; }
    }
}
