// Stand-in for Unity's platform services: PlayerPrefs, Application, SystemInfo, Screen, Input, Resources,
// WWW/WWWForm, AndroidJavaObject, Debug (the engine can't be had here). A desktop host: no network;
// the Android device's Java objects keep what is called on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Real data in persistentDataPath/playerprefs.json, read lazily and written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(File_)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(File_))
                        : new Dictionary<string, string[]>();
                return prefs;
            }
        }
        static string Get(string key, string type) { return Prefs.TryGetValue(key, out var v) && v[0] == type ? v[1] : null; }
        static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() { File.WriteAllText(File_, JsonSerializer.Serialize(Prefs)); }
        /// <summary>Drops the in-memory copy (the file is read again on next use).</summary>
        internal static void Forget() { prefs = null; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string dataPath_;
        /// <summary>Set by the host/tests; defaults to a folder under the system temp folder. Created on read.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath_ == null) dataPath_ = Path.Combine(Path.GetTempPath(), "game-persistent-data");
                Directory.CreateDirectory(dataPath_);
                return dataPath_;
            }
            set { dataPath_ = value; PlayerPrefs.Forget(); }
        }
        /// <summary>The host's own id (never the one the game's licence check expects).</summary>
        public static string bundleIdentifier { get { return "local.host.game"; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>The last URL asked for; nothing is opened.</summary>
        public static string lastOpenedURL { get; private set; }
        /// <summary>Set by Quit; the host reads it.</summary>
        public static bool quitRequested { get; set; }
        public static void OpenURL(string url) { lastOpenedURL = url; }
        public static void Quit() { quitRequested = true; }
        internal static void ResetFlags()
        {
            lastOpenedURL = null; quitRequested = false;
            platform = RuntimePlatform.LinuxPlayer; systemLanguage = SystemLanguage.English;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsRenderTextures { get { return true; } }
        public static string deviceUniqueIdentifier { get { return "local-host-device-0001"; } }
        /// <summary>Full unless a test sets it (back to full on EngineLoop.Reset).</summary>
        public static float batteryLevel { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>No keyboard here: keys are never down. The pointer position is settable.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
    }

    public static class Resources
    {
        /// <summary>Every live object of that type, inactive ones included (and loaded assets).</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return LiveObjects.Find(typeof(T), true).Cast<T>().ToArray(); }
    }

    /// <summary>No network: a request is answered at once from WWW.Responses (URL prefix to body; only a
    /// test fills it, the longest matching prefix wins), else error = "no network".</summary>
    public class WWW
    {
        public static readonly Dictionary<string, byte[]> Responses = new Dictionary<string, byte[]>();
        public string url { get; private set; }
        public WWWForm form { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url; this.form = form;
            var key = Responses.Keys.Where(k => url != null && url.StartsWith(k, StringComparison.Ordinal)).OrderByDescending(k => k.Length).FirstOrDefault();
            if (key != null) bytes = Responses[key]; else { bytes = new byte[0]; error = "no network"; }
        }
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public void Dispose() { }
    }

    /// <summary>Records its fields (name to string or byte[]).</summary>
    public class WWWForm
    {
        public readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(CultureInfo.InvariantCulture); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { fields[fieldName] = contents; }
    }

    /// <summary>A Java object of the device: what is called on it is kept in Calls (object, method, arguments)
    /// and answered with nothing (the default value); a static field answers its own name (a string, or an object of that name).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<Tuple<AndroidJavaObject, string, object[]>> Calls = new List<Tuple<AndroidJavaObject, string, object[]>>();
        public readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public void Call(string methodName, params object[] args) { Calls.Add(Tuple.Create(this, methodName, args)); }
        public T GetStatic<T>(string fieldName) { return (T)(typeof(T) == typeof(string) ? fieldName : (object)new AndroidJavaObject(fieldName)); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Log lines go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    internal static class Platform
    {
        internal static void ResetRecords()
        {
            Application.ResetFlags();
            SystemInfo.batteryLevel = 1f;
            Analytics.Analytics.Events.Clear();
            Social.ResetRecords();
            EventSystems.EventSystem.PointerOverGameObject = true;
            AndroidJavaObject.Calls.Clear();
        }
    }
}
