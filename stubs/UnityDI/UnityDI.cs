// Stand-in for UnityDI: a container that fills [Dependency] properties, and scene objects that
// fill their own when they awake.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DependencyAttribute : Attribute
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public class Container
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public Container()
        {
            Current = this;
        }

        /// <summary>
        /// The container that scene objects take their dependencies from: the last one made.
        /// </summary>
        public static Container Current { get; private set; }

        public Container RegisterInstance<T>(T instance)
        {
            _instances[typeof(T)] = instance;
            return this;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>
        /// A registered instance, the container itself, a component found in the scene, or else
        /// a new object with its dependencies filled and initialized.
        /// </summary>
        public object Resolve(Type type)
        {
            if (_instances.TryGetValue(type, out var instance))
                return instance;
            if (type == typeof(Container))
                return this;
            if (typeof(Component).IsAssignableFrom(type))
                return Object.FindObjectOfType(type);
            instance = Activator.CreateInstance(type, true);
            BuildUp(instance);
            (instance as IInitializable)?.Initialize();
            return instance;
        }

        public void BuildUp(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (property.IsDefined(typeof(DependencyAttribute)))
                        property.SetValue(target, Resolve(property.PropertyType));
        }
    }
}

namespace UnityDI.SceneObjectBinding
{
    public class SceneObject : MonoBehaviour
    {
        private void Awake()
        {
            Container.Current.BuildUp(this);
        }
    }
}
