/*
 * Base for scene points the tutorial can highlight: LocationTransform gives the point, defaulting
 * to the object's own transform, and subclasses invoke OnClickAction when the player interacts.
 */
using System;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    using Random = System.Random;

    /// <summary>
    /// Базовый объект для указания стрелкой туториала
    /// </summary>
    public class TutorialLocatorBase : SceneObject
    {
        public string LocatorId;
        /// <summary>
        /// Starts as an empty delegate, so invoking it before anything is assigned does nothing.
        /// </summary>
        private Action _onClick = () => {};

        public virtual Action OnClickAction
        {
            get
            {
                return _onClick;
            }
            set
            {
                _onClick = value;
            }
        }
        
        public virtual Transform LocationTransform
        {
            get
            {
                return transform;
            }
        }
    }
}
