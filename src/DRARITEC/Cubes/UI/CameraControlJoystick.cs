using System;
using DRARITEC.Cubes.Game;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// The on-screen stick: vertical raises or lowers the camera, horizontal turns it. Its button
    /// reports a click. Nothing moves or clicks while it is blocked.
    /// </summary>
    public class CameraControlJoystick : SceneObject
    {
        public float Speed = 10;

        [Dependency]
        public CameraGroup CameraGroup { get; private set; }

        public event Action OnClick;

        public bool IsBlocked { get; set; }

        public bool IsInTutorial { get; set; }

        public bool IsInDrag { get; private set; }

        public Vector2 Knob { get; private set; }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!IsBlocked)
                    OnClick?.Invoke();
            });
        }

        /// <summary>
        /// Holds the knob off centre, each axis from -1 to 1, and moves the camera.
        /// </summary>
        public bool Drag(Vector2 knob)
        {
            if (IsBlocked)
                return false;
            IsInDrag = true;
            Knob = knob;
            CameraGroup.Scale(knob.y * Speed);
            CameraGroup.Rotate(knob.x * Speed);
            return true;
        }

        /// <summary>
        /// Lets the knob go; it stays where it was until ResetKnob.
        /// </summary>
        public void Release()
        {
            IsInDrag = false;
        }

        public void ResetKnob()
        {
            Knob = Vector2.zero;
        }
    }
}
