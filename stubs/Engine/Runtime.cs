// Stand-in of the Unity engine's runtime services: Time, Input, Application, Screen, Cursor, GUI,
// PlayerPrefs (in memory), Debug, Resources, SceneManager, yield instructions and WWW (real HTTP).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
        public static float deltaTime => timeScale / 60f;
    }

    public enum KeyCode { None, Escape, Space, Menu, P, V }

    public static class Input
    {
        public static float GetAxis(string axisName) { return EngineHost.axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
        public static bool anyKey => EngineHost.keysDown.Count > 0;
        public static int touchCount => EngineHost.touchCount;
        public static Vector3 acceleration => EngineHost.acceleration;
        public static Vector3 mousePosition => EngineHost.mousePosition;
    }

    public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath => AppContext.BaseDirectory + "Data";
    }

    public static class Screen
    {
        public static int width => 1024;
        public static int height => 768;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { EngineHost.drawn.Add(new KeyValuePair<Rect, Texture>(position, image)); }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static string GetString(string key) { return prefs.TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteKey(string key) { prefs.Remove(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.log(message?.ToString()); }

        public static void LogError(object message)
        {
            EngineHost.errors.Add(message.ToString());
            EngineHost.log("Error: " + message);
        }
    }

    public static class Resources
    {
        // Every live object of the type, as an array of that element type.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = EngineHost.objects.FindAll(o => type.IsInstanceOfType(o));
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal object wait;
        internal float until;
        internal int lastFrame;
        internal bool done;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // An HTTP GET, done at once; WWW_PROXY, when set, names the proxy that every request goes through.
    public class WWW : CustomYieldInstruction
    {
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
            HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
            try
            {
                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = client.GetAsync(url).Result)
                {
                    text = response.Content.ReadAsStringAsync().Result;
                    if ((int)response.StatusCode >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (AggregateException e)
            {
                error = e.InnerException.GetBaseException().Message;
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.LoadScene(sceneName, mode == LoadSceneMode.Additive); }
    }
}
