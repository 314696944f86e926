// Stand-in for the Unity engine (UnityEngine.RuntimePlatform, SystemLanguage, NetworkReachability, SystemInfo,
// Network, NetworkPlayer, Profiler, AndroidJNI, AndroidJavaClass): what the device tells about itself, read from
// this machine; there is no Java VM, so a Java call answers only what callers ask, from this machine.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// Answers the operating-system family name from .NET, where Unity gives the device's
        /// hardware model.
        /// </summary>
        public static string deviceModel { get { return Environment.OSVersion.Platform.ToString(); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static bool supportsImageEffects { get { return false; } }
        public static string deviceUniqueIdentifier
        {
            get { return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Replace("-", "").ToLowerInvariant(); }
        }
        // Megabytes of memory, from /proc/meminfo's first line ("MemTotal: N kB") where there is one.
        public static int systemMemorySize
        {
            get { return File.Exists("/proc/meminfo") ? (int)(long.Parse(File.ReadLines("/proc/meminfo").First().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024) : 0; }
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                IPAddress a = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                return (a ?? IPAddress.Loopback).ToString();
            }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
        public static int GetRuntimeMemorySize(Object o) { return 0; }
    }

    public class AndroidJavaClass
    {
        private readonly string _className;
        public AndroidJavaClass(string className) { _className = className; }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (_className == "android.os.Environment" && methodName == "getExternalStorageState")
                return (T)(object)(Directory.Exists(Application.persistentDataPath) ? "mounted" : "removed");
            // Only the external-storage state query gets an answer: "mounted" when the persistent
            // data folder exists. Any other class or method throws here, where Unity would call
            // into Java.
            throw new NotSupportedException(_className + "." + methodName);
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}
