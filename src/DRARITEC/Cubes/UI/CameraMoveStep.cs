/*
 * Tutorial step that moves the camera to a point from its template and completes only when the
 * move's callback fires.
 */
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class CameraMoveStep : TutorialStepBase
    {
        private Vector3 _movePoint;

        public override void Start()
        {
            base.Start();
            CameraGroup.CameraMoveToPoint(_movePoint, Complete);
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _movePoint = data.CameraMovePoint;
        }
    }
}
