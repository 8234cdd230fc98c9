/*
 * Tutorial step that sets the controller's extension-step flag from its template and, when
 * allowed, shows the ground border's extension marker before finishing at once; Dispose clears the
 * flag again.
 */
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.Marker;
using DRARITEC.Generic.Extensions;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class AllowTutorialExtentionStep : TutorialStepBase
    {
        private bool _allow;

        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _allow = data.AllowTutorialExtention;
        }

        public override void Dispose()
        {
            TutorialController.IsTutorialExtentionStep = false;
        }

        public override void Start()
        {
            base.Start();
            // Assigned even when false, so a step with the option off also clears an earlier true
            // value.
            TutorialController.IsTutorialExtentionStep = _allow;

            if (_allow)
                GroundBorderManager.ShowExtensionMarker();

            Complete();
        }
    }
}
