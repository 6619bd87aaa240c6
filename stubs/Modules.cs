// Plain stand-in for the Unity engine API (not Unity's code): scenes, events, UI, TextMeshPro and navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        public bool isLoaded => Engine.loaded.Contains(this);
    }

    /// <summary>
    /// isDone is fixed at true here, even though an unload queued by UnloadSceneAsync is only
    /// applied at the start of the next frame; Unity reports false until the operation has
    /// finished.
    /// </summary>
    public class AsyncOperation { public bool isDone => true; }

    /// <summary>Loads and unloads are applied at the start of the next frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Engine.sceneOps.Add((name, mode, false));
        public static AsyncOperation UnloadSceneAsync(string name) { Engine.sceneOps.Add((name, LoadSceneMode.Additive, true)); return new AsyncOperation(); }
        /// <summary>
        /// For a scene that is not loaded, this stub returns a new Scene with that name whose
        /// isLoaded is false, while Unity returns an invalid Scene.
        /// </summary>
        public static Scene GetSceneByName(string name) => Engine.loaded.FirstOrDefault(s => s.name == name) ?? new Scene(name);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke() { foreach (var a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> a) => listeners.Add(a);
        public void Invoke(T arg) { foreach (var a in listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1f;
        float _value;
        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
        public float normalizedValue => maxValue > minValue ? (value - minValue) / (maxValue - minValue) : 0f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        string _text = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public string text { get => _text; set { if (_text == value) return; _text = value; onValueChanged.Invoke(value); } }
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        public int value;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>The walkable surface is the ground plane y = 0.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// areaMask is ignored here, while Unity only samples the navmesh areas the mask selects.
        /// </summary>
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(source.x, 0f, source.z) };
            return Math.Abs(source.y) <= maxDistance;
        }
    }

    /// <summary>Walks straight toward its destination on the ground plane at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, stoppingDistance, baseOffset;
        public bool isStopped;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;

        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }

        /// <summary>
        /// acceleration and angularSpeed are ignored here: the agent moves at full speed at once
        /// and turns to face its path in one step, which Unity's agent does not.
        /// </summary>
        internal void Tick()
        {
            velocity = Vector3.zero;
            if (enabled) transform.position = new Vector3(transform.position.x, baseOffset, transform.position.z);
            if (!enabled || isStopped || !hasPath || Time.deltaTime <= 0f) return;
            Vector3 to = destination - transform.position;
            to.y = 0f;
            float dist = to.magnitude;
            if (dist <= stoppingDistance) return;
            Vector3 step = to / dist * Math.Min(speed * Time.deltaTime, dist);
            transform.position += step;
            transform.rotation = Quaternion.LookRotation(to);
            velocity = step / Time.deltaTime;
        }
    }
}
