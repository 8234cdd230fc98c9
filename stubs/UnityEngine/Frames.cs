// Stand-in for the engine's player loop (Awake, OnEnable, Start, Update, OnDisable and OnDestroy
// found by name, and frames that the player and the tests run) and for UnityEngine's Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Frames
    {
        internal static readonly List<Object> Live = new List<Object>();
        private static readonly List<MonoBehaviour> _toAwake = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _toStart = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        private static bool _started;

        /// <summary>
        /// Raised after the updates of each frame; UniRx counts its timers here. A handler's exception
        /// is logged and the frame goes on.
        /// </summary>
        public static event Action Updated;

        /// <summary>
        /// Destroys the scene, for a new one.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in Live.OfType<GameObject>().Where(g => g.transform.parent == null).ToArray())
                Object.Destroy(gameObject);
            Live.Clear();
            _toAwake.Clear();
            _toStart.Clear();
            Updated = null;
            _started = false;
        }

        public static void Run(float deltaTime = 0.1f)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            if (!_started)
            {
                _started = true;
                foreach (var behaviour in _toAwake.ToArray())
                    Awaken(behaviour);
                _toAwake.Clear();
            }
            var starting = _toStart.ToArray();
            _toStart.Clear();
            foreach (var behaviour in starting.Where(b => b))
                Send(behaviour, "Start");
            foreach (var behaviour in Live.OfType<MonoBehaviour>().ToArray())
                if (behaviour && behaviour.gameObject.activeInHierarchy && !_toStart.Contains(behaviour))
                    Send(behaviour, "Update");
            foreach (var updated in Updated?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    ((Action)updated)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Add(Component component, bool awake)
        {
            Live.Add(component);
            if (component is MonoBehaviour behaviour && awake)
                Awaken(behaviour);
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!_started)
            {
                _toAwake.Add(behaviour);
                return;
            }
            _toStart.Add(behaviour);
            Send(behaviour, "Awake");
            if (behaviour.gameObject.activeInHierarchy)
                Send(behaviour, "OnEnable");
        }

        internal static void Toggle(GameObject gameObject, bool active)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                Send(behaviour, active ? "OnEnable" : "OnDisable");
            foreach (var child in gameObject.transform.children.Where(c => c.gameObject.activeSelf))
                Toggle(child.gameObject, active);
        }

        /// <summary>
        /// Calls the most derived method of that name, of any visibility; an exception is logged
        /// and the frame goes on, as in the engine.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }
}
