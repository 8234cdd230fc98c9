using System;
using UnityEngine;

namespace DRARITEC.Cubes.Game
{
    /// <summary>
    /// Holds the camera: its height, turn and place over the island change by gestures only while
    /// enabled, and it flies to a point over frames.
    /// </summary>
    public class CameraGroup : MonoBehaviour
    {
        public Camera Camera;
        public float MoveSpeed = 5;

        private Vector3? _target;
        private Action _onMoved;

        public float CameraPositionY => Camera.transform.position.y;

        public float CameraRotationY { get; private set; }

        public bool IsScalingEnabled { get; private set; } = true;
        public bool IsMovingEnabled { get; private set; } = true;
        public bool IsRotatingEnabled { get; private set; } = true;

        /// <summary>
        /// True while the camera flies to a point.
        /// </summary>
        public bool IsFlying => _target.HasValue;

        public void EnableCameraScaling(bool enable) => IsScalingEnabled = enable;
        public void EnableCameraMoving(bool enable) => IsMovingEnabled = enable;
        public void EnableCameraRotating(bool enable) => IsRotatingEnabled = enable;

        public void EnableCameraRotatingScaling(bool enable)
        {
            IsRotatingEnabled = enable;
            IsScalingEnabled = enable;
        }

        /// <summary>
        /// Raises or lowers the camera; false when scaling is off.
        /// </summary>
        public bool Scale(float delta)
        {
            if (!IsScalingEnabled)
                return false;
            Camera.transform.position += new Vector3(0, delta, 0);
            return true;
        }

        public bool Rotate(float degrees)
        {
            if (!IsRotatingEnabled)
                return false;
            CameraRotationY += degrees;
            return true;
        }

        /// <summary>
        /// Shifts the camera over the island; false when moving is off.
        /// </summary>
        public bool Move(float dx, float dz)
        {
            if (!IsMovingEnabled)
                return false;
            Camera.transform.position += new Vector3(dx, 0, dz);
            return true;
        }

        /// <summary>
        /// Flies over the point at the same height and calls back on arrival.
        /// </summary>
        public void CameraMoveToPoint(Vector3 point, Action onComplete)
        {
            _target = new Vector3(point.x, CameraPositionY, point.z);
            _onMoved = onComplete;
        }

        private void Update()
        {
            if (!_target.HasValue)
                return;
            var position = Camera.transform.position;
            var way = _target.Value - position;
            var distance = (float)Math.Sqrt(way.x * way.x + way.z * way.z);
            var step = MoveSpeed * Time.deltaTime;
            if (distance > step)
            {
                Camera.transform.position = position + way * (step / distance);
                return;
            }
            Camera.transform.position = _target.Value;
            _target = null;
            var onMoved = _onMoved;
            _onMoved = null;
            onMoved?.Invoke();
        }
    }
}
