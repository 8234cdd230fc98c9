/*
 * Reads a panel type from the step template in Setup; on Start it scrolls the panels to that type
 * and completes the step at once, without waiting for input.
 */
using DRARITEC.UI.Panel;

namespace DRARITEC.Cubes.UI
{
    public class ScrollToPanelStep : TutorialStepBase
    {
        ElementTypes _newPanel;

        public override void Start()
        {
            base.Start();

            this.PanelsController.ScrollToType(_newPanel);
            Complete();
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);

            _newPanel = data.PanelType;
        }
    }
}
