// Stand-in for the Unity engine (UnityEngine and its SceneManagement, Audio, Analytics and U2D
// modules): time, saved preferences, the application and device, input, logging, sound and scenes.
// What the game hands to the device (store pages, quit, analytics, sounds) is recorded in UnityHost.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>Inside FixedUpdate these are the fixed step's time and length, as in Unity.</summary>
        public static float time { get { return (float)(UnityHost.inFixedStep ? UnityHost.fixedTime : UnityHost.time); } }
        public static float deltaTime { get { return UnityHost.inFixedStep ? fixedDeltaTime : UnityHost.deltaTime; } }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out var v) && v is float f ? f : 0; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        /// <summary>The device's language, as the host hands it over.</summary>
        public static SystemLanguage systemLanguage { get; set; }
        public static string productName { get; set; } = "";
        public static string version { get; set; } = "";
        public static void OpenURL(string url) { UnityHost.OpenedUrls.Add(url); }
        public static void Quit() { UnityHost.QuitRequested = true; }
    }

    /// <summary>Set by the host, as a device's touch and keys would.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }

    /// <summary>Logs go to the error stream, as a player's log is apart from what it shows.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class AsyncOperation
    {
        internal AsyncOperation() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float m_Volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;

        /// <summary>Kept between 0 and 1, as in Unity.</summary>
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { UnityHost.OneShots.Add(clip); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// A load happens at the end of the frame, as in Unity: every object not kept by DontDestroyOnLoad
    /// is destroyed, then sceneLoaded lets the host build the new scene.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = UnityHost.sceneName }; }
        public static void LoadScene(string sceneName) { UnityHost.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static void RaiseLoaded(string name)
        {
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }
        internal static void Reset() { sceneLoaded = null; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>An analytics service: each event is recorded in UnityHost.AnalyticsEvents.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            UnityHost.AnalyticsEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>UIButtons imports this module and uses none of it; the type keeps the namespace.</summary>
    public class SpriteAtlas : Object { }
}
