/*
 * Turns marker move control on at start. Then, on the first frame input is not blocked, it clicks
 * the floor marker once, and afterwards it polls until the marker is gone before turning the
 * control off and completing.
 */
using Cubes.prototype;
using DRARITEC.Cubes.Marker;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using UnityDI;
using DRARITEC.Generic;
using DRARITEC.Cubes.InputControl;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
  public class StepTutorialDropDragObjectInMarker : TutorialStepBase
  {
    bool _dropped;

    [Dependency]
    public DragController DragController { get; set; }
    [Dependency]
    public InputController InputControler { get; set; }

    public override void Start()
    {
      this.TutorialController.TutorialMarkerMoveControl = true;
    }

    public override void Update()
    {
      if (InputControler.State == InputStates.Blocked)
        return;

      // The click happens once, on the first frame the input state is not Blocked.
      if (!_dropped)
      {
        DragController.InstantiatedMarker.OnClickFloorMarker();
        _dropped = true;
      }
      else
        if (DragController.InstantiatedMarker == null)
      {
        this.TutorialController.TutorialMarkerMoveControl = false;
        Complete();
      }
    }
  }
}
