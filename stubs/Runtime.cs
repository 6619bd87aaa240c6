// Plain stand-in for the Unity engine API (not Unity's code): time, input, cursor, log, prefs, animation, audio, rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { unscaledDeltaTime = dt; deltaTime = dt * timeScale; time += deltaTime; frameCount++; }
        internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = 0f; frameCount = 0; }
    }

    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Escape, Space, Return, LeftShift, Tab }

    /// <summary>Fed by the host: a key pressed for one frame, keys and axes held until changed.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKey(KeyCode k) => held.Contains(k) || down.Contains(k);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>
        /// Returns the same value as GetAxis here; in Unity, GetAxis smooths keyboard input and
        /// GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);

        public static void Press(KeyCode k) => down.Add(k);
        public static void Click(int button = 0) => mouseDown.Add(button);
        public static void Hold(KeyCode k, bool on) { if (on) held.Add(k); else held.Remove(k); }
        public static void SetAxis(string name, float v) => axes[name] = v;
        internal static void EndFrame() { down.Clear(); mouseDown.Clear(); axes.Remove("Mouse X"); axes.Remove("Mouse Y"); }
        internal static void Reset() { EndFrame(); held.Clear(); axes.Clear(); }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only sets quitRequested here, while Unity's Quit ends the running player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Kept in a file (UNITY_PLAYERPREFS, else playerprefs.txt in the working folder) that outlives the process.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string Path => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";
        static Dictionary<string, string> Values => values ??= File.Exists(Path)
            ? File.ReadAllLines(Path).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
            : new Dictionary<string, string>();
        internal static void Reload() => values = null;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        /// <summary>
        /// Changes reach the file only through Save here; Unity also writes PlayerPrefs to disk on
        /// its own when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(Path, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
    }

    /// <summary>Keeps the parameters it is given so they can be read back; plays no animation.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();
        public string state;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && (bool)v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetFloat(string n, float v, float dampTime, float deltaTime)
        {
            float cur = GetFloat(n);
            parameters[n] = dampTime <= 0f ? v : cur + (v - cur) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) ? (float)v : 0f;
        /// <summary>
        /// Each call appends to triggers and nothing ever clears it, while Unity keeps a trigger
        /// set only until a transition consumes it or ResetTrigger is called.
        /// </summary>
        public void SetTrigger(string n) => triggers.Add(n);
        /// <summary>
        /// layer and normalizedTime are ignored here, while Unity starts the state on that layer at
        /// that time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public IEnumerable<KeyValuePair<string, object>> Parameters => parameters;
        internal override void AfterClone() { parameters = new Dictionary<string, object>(parameters); }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Plays nothing; remembers what it was told to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => lastOneShot = c;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }


    /// <summary>A blank placeholder for a mesh: draws nothing.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing here, while Unity draws these gizmos in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
