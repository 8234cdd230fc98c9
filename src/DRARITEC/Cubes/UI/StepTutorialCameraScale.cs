/*
 * Teaches camera zoom. Start enables scaling alone, records the camera's Y position and shows
 * either a two-finger pinch hint or a vertical swipe hint on the joystick. Update completes the
 * step once no drag is in progress and the Y position has moved past the start in the chosen
 * direction. Complete closes the hints, disables camera rotating and scaling, and on the joystick
 * path blocks the joystick again.
 */
using UnityDI;
using DRARITEC.Cubes.InputControl;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class StepTutorialCameraScale : TutorialStepBase
    {
        [Dependency]
        public InputController InputController { get; set; }

        bool _scaleWithTouches, _scaleDown, _completed;
        TutorialWindow[] _pointers;
        private CameraControlJoystick _joystick;
        public CameraControlJoystick Joystick { get { return _joystick ?? (_joystick = Object.FindObjectOfType<CameraControlJoystick>()); } }
        float _startVal;

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _scaleWithTouches = data.CameraScaleWithTouches;
            _scaleDown = data.CameraPositiveMove;
        }

        public override void Start()
        {
            base.Start();
            this.CameraGroup.EnableCameraScaling(true);
            this.CameraGroup.EnableCameraRotating(false);
            _startVal = this.CameraGroup.CameraPositionY;
            if (_scaleWithTouches)
                ShowScaleWithTouches();
            else
                ShowScaleWithJoystick();
        }

        private void ShowScaleWithTouches()
        {
            _pointers = new TutorialWindow[] {
                GetTutorialWindow(),
                GetTutorialWindow()
            };
            // Both hints run along half the screen height. On a 1080-wide screen, integer division
            // places the first between 405 and 135 and the second between 675 and 945.
            var h = Screen.height / 2;
            var w = Screen.width;

            Vector2 start1 = new Vector2(w * 3 / 8, h);
            Vector2 end1 = new Vector2(w / 8, h);
            Vector2 start2 = new Vector2(w * 5 /8, h);
            Vector2 end2 = new Vector2(w * 7/ 8, h);

            _pointers[0].RevertX();
            // Scaling down spreads the two fingers outward from the middle; the other case pinches
            // them inward.
            if (_scaleDown)
            {
                _pointers[0].SetAnimationTargetSwipe(start1, end1);
                _pointers[1].SetAnimationTargetSwipe(start2, end2);
            }
            else
            {
                _pointers[0].SetAnimationTargetSwipe(end1, start1);
                _pointers[1].SetAnimationTargetSwipe(end2, start2);
            }
        }

        private void ShowScaleWithJoystick()
        {
            Joystick.IsBlocked = false;
            var window = GetTutorialWindow();
            var joystickRect = Joystick.GetComponent<RectTransform>();
            var corners = new Vector3[4];
            joystickRect.GetWorldCorners(corners);
            // Top joins corners 1 and 2 and bottom joins corners 0 and 3, so the joystick hint
            // swipes down for scaling down and up otherwise.
            var top = (corners[2] + corners[1]) / 2;
            var bottom = (corners[0] + corners[3]) / 2;
            var center = (corners[0] + corners[2]) / 2;
            window.SetAnimationTargetSwipe(center, _scaleDown ? bottom : top);
            _pointers = new TutorialWindow[] { window };
        }

        public override void Update()
        {
            base.Update();
            if (_completed)
                return;
            
            // Waits until neither touch nor joystick is controlling the camera, so the comparison
            // uses a settled position.
            if(InputController.State == InputStates.CameraControlling || Joystick.IsInDrag)
                return;
            
            // Scaling down means a lower camera Y than at start, so 20 to 18 completes; the
            // opposite direction needs a higher value.
            if (_scaleDown && this.CameraGroup.CameraPositionY < _startVal || !_scaleDown && this.CameraGroup.CameraPositionY > _startVal)
            {
                Complete();
                _completed = true;
            }
        }

        public override void Complete()
        {
            foreach (var tutorialWindow in _pointers)
            {
                tutorialWindow.CompleteTarget();
                tutorialWindow.Close();
            }
            this.CameraGroup.EnableCameraRotatingScaling(false);
            if (!_scaleWithTouches)
            {
                Joystick.IsBlocked = true;
                Joystick.ResetKnob();
            }

            base.Complete();
        }
    }
}
