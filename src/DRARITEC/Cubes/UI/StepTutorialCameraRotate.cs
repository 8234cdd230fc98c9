/*
 * Teaches camera rotation, with either a two-finger swipe hint or a swipe hint on the on-screen
 * joystick, as the template chooses. Start enables rotation alone and records the starting Y
 * rotation. Update completes the step once no drag is in progress and the rotation has moved past
 * that value in the required direction. Complete closes every hint window, turns camera rotating
 * and scaling off and, on the joystick path, blocks the joystick and resets its knob.
 */
using UnityDI;
using DRARITEC.Cubes.InputControl;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class StepTutorialCameraRotate : TutorialStepBase
    {
        [Dependency]
        public InputController InputController { get; set; }

        bool _rotateWithTouches, _rotateClockWise, _completed;
        TutorialWindow[] _pointers;
        private CameraControlJoystick _joystick;
        /// <summary>
        /// Found with FindObjectOfType on first access and cached in _joystick afterwards.
        /// </summary>
        public CameraControlJoystick Joystick { get { return _joystick ?? (_joystick = Object.FindObjectOfType<CameraControlJoystick>()); } }
        float _startVal;

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);

            _rotateWithTouches = data.CameraScaleWithTouches;
            _rotateClockWise = data.CameraPositiveMove;
        }

        public override void Start()
        {
            base.Start();
            this.CameraGroup.EnableCameraRotating(true);
            this.CameraGroup.EnableCameraScaling(false);
            _startVal = this.CameraGroup.CameraRotationY;
            if (_rotateWithTouches)
                ShowRotateWithTouches();
            else
                RotateWithJoystick();
        }

        private void ShowRotateWithTouches()
        {
            // Hint columns sit at a quarter and three quarters of the screen width, for example
            // 270 and 810 on a 1080-wide screen.
            var startX = Screen.width / 4;
            var endX = Screen.width * 3 / 4;
            // Example: 1080 by 1920 gives a lower Y of 480 and an upper Y of 1440.
            var lowerY = Screen.height / 4;
            var upperY = Screen.height * 3 / 4;
            var window1 = GetTutorialWindow();
            window1.RevertX();
            var window2 = GetTutorialWindow();

            Vector2 swipeLeftTop = new Vector2(startX, upperY);
            Vector2 swipeLeftDown = new Vector2(startX, lowerY);
            Vector2 swipeRightTop = new Vector2(endX, upperY);
            Vector2 swipeRightDown = new Vector2(endX, lowerY);
            // Screen Y grows upward, so clockwise means the left finger moves down and the right
            // finger moves up; the other direction reverses both.
            if (_rotateClockWise)
            {
                window1.SetAnimationTargetSwipe(swipeLeftTop, swipeLeftDown);
                window2.SetAnimationTargetSwipe(swipeRightDown, swipeRightTop);
            }
            else
            {
                window1.SetAnimationTargetSwipe(swipeLeftDown, swipeLeftTop);
                window2.SetAnimationTargetSwipe(swipeRightTop, swipeRightDown);
            }
            _pointers = new TutorialWindow[] { window1, window2 };
        }

        private void RotateWithJoystick()
        {
            Joystick.IsBlocked = false;
            var window = GetTutorialWindow();
            var joystickRect = Joystick.GetComponent<RectTransform>();
            var corners = new Vector3[4];
            joystickRect.GetWorldCorners(corners);
            // World corners run bottom-left, top-left, top-right, bottom-right, so these are the
            // left and right edge midpoints and the centre.
            var left = (corners[0] + corners[1]) / 2;
            var right = (corners[2] + corners[3]) / 2;
            var center = (corners[0] + corners[2]) / 2;
            // The joystick hint swipes from the centre toward the left edge for clockwise and
            // toward the right edge otherwise.
            window.SetAnimationTargetSwipe(center, _rotateClockWise ? left : right);
            _pointers = new TutorialWindow[] { window };
        }

        public override void Update()
        {
            base.Update();
            // _completed keeps Complete from running twice.
            if (_completed)
                return;
            
            // The check waits until the camera is not being dragged by touch or joystick, so it
            // runs on a settled rotation.
            if(InputController.State == InputStates.CameraControlling || Joystick.IsInDrag)
                return;
            
            // Clockwise is taken as a lower Y rotation than at start: 90 to 80 completes, while 90
            // to 100 does not. The && operators bind before ||.
            if (_rotateClockWise && this.CameraGroup.CameraRotationY < _startVal || !_rotateClockWise && this.CameraGroup.CameraRotationY > _startVal)
            {
                Complete();
                _completed = true;
            }
        }

		public override void Complete()
		{
            // _pointers is filled by Start on either path, so Start has to run before Complete.
            foreach (var tutorialWindow in _pointers)
            {
                tutorialWindow.CompleteTarget();
                tutorialWindow.Close();
            }
            this.CameraGroup.EnableCameraRotatingScaling(false);
            if (!_rotateWithTouches)
            {
                Joystick.IsBlocked = true;
                Joystick.ResetKnob();
            }
            
			base.Complete();
		}
    }
}
