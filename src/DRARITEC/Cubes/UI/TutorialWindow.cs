/*
 * Holds where the tutorial hand points, in screen coordinates. Every setter goes through
 * SetTarget, which clears the tracked Transform, so the Transform overloads assign _target after
 * that call. With a Transform tracked, StartPoint is recomputed on each read, so the hand follows
 * a moving object. A click's EndPoint equals its StartPoint, while a swipe's end stays fixed where
 * it was set.
 */
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// The tutorial's hint: a hand that clicks at a point or swipes between two, in screen points.
    /// A RectTransform is on screen already; a world point goes through the camera. A hint on a
    /// Transform points at where that Transform is now.
    /// </summary>
    public class TutorialWindow : Window
    {
        /// <summary>
        /// Null after any setter that takes only points. Once the Transform is destroyed, Unity's
        /// bool check fails and the stored points are used.
        /// </summary>
        private Transform _target;
        private Vector3 _startPoint;
        private Vector3 _endPoint;

        public bool HasTarget { get; private set; }
        public bool IsSwipe { get; private set; }
        public Vector3 StartPoint => _target ? ToScreen(_target) : _startPoint;
        /// <summary>
        /// For a click the end follows the start; for a swipe from a Transform, only the start
        /// follows it.
        /// </summary>
        public Vector3 EndPoint => _target && !IsSwipe ? StartPoint : _endPoint;
        public bool ShowHand { get; private set; }
        public bool IsReverted { get; private set; }

        public void SetAnimationTargetClick(Vector3 screenPoint, bool showHand)
        {
            SetTarget(false, screenPoint, screenPoint, showHand);
        }

        public void SetAnimationTargetClick(Transform target, bool showHand)
        {
            SetAnimationTargetClick(ToScreen(target), showHand);
            // This has to come after the call, because SetTarget resets _target to null.
            _target = target;
        }

        public void SetAnimationTargetClickAtTransform(Transform target, bool showHand)
        {
            SetAnimationTargetClick(target, showHand);
        }

        public void SetAnimationTargetSwipe(Vector3 from, Vector3 to)
        {
            SetTarget(true, from, to, true);
        }

        public void SetAnimationTargetSwipe(Transform from, PanelsController panel, Vector3 worldTo)
        {
            SetAnimationTransformTargetSwipe(from, worldTo);
        }

        public void SetAnimationTransformTargetSwipe(Transform from, Vector3 worldTo)
        {
            SetAnimationTargetSwipe(ToScreen(from), Camera.main.WorldToScreenPoint(worldTo));
            _target = from;
        }

        public void SetAnimationTargetSwipeWorldToScreen(Vector3 worldFrom, Vector3 worldTo)
        {
            SetAnimationTargetSwipe(Camera.main.WorldToScreenPoint(worldFrom), Camera.main.WorldToScreenPoint(worldTo));
        }

        public void CompleteTarget()
        {
            // Only HasTarget changes; the points and IsSwipe stay readable.
            HasTarget = false;
        }

        public void RevertX()
        {
            // Toggles the flag, so two calls cancel each other out.
            IsReverted = !IsReverted;
        }

        private static Vector3 ToScreen(Transform target)
        {
            // A RectTransform's position is taken as already in screen points; any other Transform
            // is projected through Camera.main.
            return target is RectTransform ? target.position : Camera.main.WorldToScreenPoint(target.position);
        }

        private void SetTarget(bool swipe, Vector3 from, Vector3 to, bool showHand)
        {
            HasTarget = true;
            IsSwipe = swipe;
            _target = null;
            _startPoint = from;
            _endPoint = to;
            ShowHand = showHand;
        }
    }
}
