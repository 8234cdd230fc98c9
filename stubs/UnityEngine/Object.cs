// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject: a scene of live objects, found, cloned and destroyed as the engine does it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;
        internal event Action Destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>
        /// This stub destroys the object at once, so it tests as null on the very next line; Unity
        /// waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
                obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
            Frames.Live.Remove(this);
            var destroyedHandlers = Destroyed;
            Destroyed = null;
            destroyedHandlers?.Invoke();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static Object FindObjectOfType(Type type) => Frames.Live.Where(type.IsInstanceOfType).FirstOrDefault(IsActive);

        public static T[] FindObjectsOfType<T>() where T : Object => Frames.Live.OfType<T>().Where(IsActive).ToArray();

        private static bool IsActive(Object o) => o is GameObject g ? g.activeInHierarchy : o is Component c && c.gameObject.activeInHierarchy;

        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            // The root clone keeps the original's name, whereas Unity appends "(Clone)" to it.
            var clone = CloneTree(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            foreach (var component in map.Values.OfType<Component>())
                Frames.Add(component, false);
            // Awake goes to every cloned behaviour, active or not. Unity waits to awaken a
            // behaviour until its object first becomes active.
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>().ToArray())
                Frames.Awaken(behaviour);
            return (T)(original is GameObject ? clone : map[original]);
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, false, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.SetActive(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.SetParent(parent);
            clone.transform.localPosition = source.transform.localPosition;
            if (source.transform is RectTransform rect)
                ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            foreach (var component in source.components.Where(c => !(c is Transform)))
                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in source.transform.children.ToArray())
                CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        /// <summary>
        /// Copies the serialized fields, as the engine does: references inside the clone point at
        /// the clone's own objects.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            object Remap(object v) => v != null && map.TryGetValue(v, out var mapped) ? mapped : v;
            foreach (var field in SerializedFields(source.GetType()))
            {
                var value = field.GetValue(source);
                if (value is IList list && !(value is Array))
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        copy.Add(Remap(item));
                    value = copy;
                }
                // An array or an instance of a serializable class is placed in the clone as the
                // same object, shared with the original, where Unity copies it. Only lists get a
                // new container. Objects outside the cloned tree stay the same references, as in
                // Unity.
                field.SetValue(target, Remap(value));
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        yield return field;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isPrefab;
        private bool _active = true;

        public GameObject(string name = "GameObject", params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool prefab, Type[] types)
        {
            this.name = name;
            isPrefab = prefab;
            transform = Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            if (!prefab)
                Frames.Live.Add(this);
            foreach (var type in types.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        /// <summary>
        /// A prefab: an asset that is never live, only cloned by Instantiate.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] components) => new GameObject(name, true, components);

        public Transform transform { get; }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type, true));
            foreach (var field in SerializedFields(type).Where(f => f.GetValue(component) == null))
                if (field.FieldType.IsArray)
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            if (!isPrefab)
                Frames.Add(component, true);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            _active = value;
            Frames.Toggle(this, value);
        }

        internal override void DestroyNow()
        {
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (var component in components.ToArray())
                component.DestroyNow();
            transform.SetParent(null);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override void DestroyNow()
        {
            if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                Frames.Send(behaviour, "OnDisable");
            // OnDestroy is sent even to a behaviour whose object was never active, which Unity
            // skips.
            if (this is MonoBehaviour destroyedBehaviour)
                Frames.Send(destroyedBehaviour, "OnDestroy");
            gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
    }
}
