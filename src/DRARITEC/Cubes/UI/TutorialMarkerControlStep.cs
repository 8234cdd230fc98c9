/*
 * Tutorial step that applies the template's marker timer and delete-control flags on Start, then
 * completes once a MarkerController exists in the scene, resetting its timer when the timer is
 * blocked and starting it otherwise; Dispose clears both flags.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.Purchases;
using DRARITEC.MoveObject;
using Statistics;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class TutorialMarkerControlStep : TutorialStepBase
    {
        private bool _blockTimer;
        private bool _enableDelete;

        private MarkerController _marker;

        public override void Start()
        {
            TutorialController.TutorialMarkerTimerControl = _blockTimer;
            TutorialController.TutorialMarkerDeleteControl = _enableDelete;
        }

        public override void Complete()
        {
            if (_blockTimer)
            {
                _marker.ResetTimer();
            }
            else
            {
                _marker.StartTimer();
            }

            base.Complete();
        }

        public override void Dispose()
        {
            TutorialController.TutorialMarkerTimerControl = false;
            TutorialController.TutorialMarkerDeleteControl = false;
        }

        public override void Update()
        {
            base.Update();

            // One Update finds the marker and the next completes, so completion comes at least a
            // frame after the marker appears; Complete runs before _marker is cleared because it
            // uses the marker.
            if (_marker != null)
            {
                Complete();
                _marker = null;
            }
            else
            {
                _marker = GameObject.FindObjectOfType<MarkerController>();
            }
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _blockTimer = data.MarkerControlBlock;
            _enableDelete = data.MarkerEnableDelete;
        }
    }
}
