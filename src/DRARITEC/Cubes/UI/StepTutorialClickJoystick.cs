/*
 * Finds the camera joystick at start, unblocks it and shows a click hint at its position, with
 * camera rotating and scaling off. The first click unsubscribes, blocks the joystick again, closes
 * the hint and completes the step.
 */
using DRARITEC.Cubes.InputControl;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
  public class StepTutorialClickJoystick : TutorialStepBase
  {
    private CameraControlJoystick _joystick;
	TutorialWindow _tutorialWindow;


	public override void Start()
	{
		base.Start();
        _joystick = Object.FindObjectOfType<CameraControlJoystick>();
        _joystick.OnClick += OnClickJoystick;
        _joystick.IsBlocked = false;
		this.CameraGroup.EnableCameraRotatingScaling(false);
		_tutorialWindow = GetTutorialWindow();
		_tutorialWindow.SetAnimationTargetClick(_joystick.transform.position, false);
	}

    void OnClickJoystick()
    {
        _joystick.OnClick -= OnClickJoystick;
        _joystick.IsBlocked = true;
        _tutorialWindow.CompleteTarget();
        _tutorialWindow.Close();
        Complete();
    }

	public override void Dispose()
	{
		// The unsubscribe is skipped when Start never ran or found no joystick.
		if (_joystick != null)
			_joystick.OnClick -= OnClickJoystick;
		UIController.CloseWindow(_tutorialWindow);
	}
  }
}
