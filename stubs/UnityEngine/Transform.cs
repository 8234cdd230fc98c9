// Stand-in for UnityEngine's Transform, RectTransform, Camera and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// This keeps the local position, so the world position moves with the new parent. Unity's
        /// one-argument SetParent keeps the world position instead.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right, in screen points.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var half = sizeDelta / 2;
            corners[0] = position + new Vector3(-half.x, -half.y);
            corners[1] = position + new Vector3(-half.x, half.y);
            corners[2] = position + new Vector3(half.x, half.y);
            corners[3] = position + new Vector3(half.x, -half.y);
        }
    }

    /// <summary>
    /// Looks straight down: a world unit is PixelsPerUnit screen points, the camera's X and Z at the
    /// middle of the screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public const float PixelsPerUnit = 100;

        public static Camera main => FindObjectOfType<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var camera = transform.position;
            return new Vector3(Screen.width / 2f + (point.x - camera.x) * PixelsPerUnit, Screen.height / 2f + (point.z - camera.z) * PixelsPerUnit, camera.y - point.y);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var camera = transform.position;
            return new Vector3(camera.x + (point.x - Screen.width / 2f) / PixelsPerUnit, camera.y - point.z, camera.z + (point.y - Screen.height / 2f) / PixelsPerUnit);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed in this stub, while Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
