/*
 * Registers a tutorial dream for a single cube with Complete as its callback, then completes the
 * step at once without waiting for it.
 */
namespace DRARITEC.Cubes.UI
{
    public class ShowBubleStep : TutorialStepBase
    {
        public override void Start()
        {
            DreamsController.AddTutorialDreamForSingleCube(Complete);
            Complete();
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
        }
    }
}
