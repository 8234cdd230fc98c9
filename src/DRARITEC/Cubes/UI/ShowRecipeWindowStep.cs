/*
 * Copies two input ids and a result id from the step template. On start it opens the recipe window
 * with them and completes the step immediately, leaving the window open.
 */
namespace DRARITEC.Cubes.UI
{
    public class ShowRecipeWindowStep : TutorialStepBase
    {
        string _firstObjectId, _secondObjectId, _recipetResultId;

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);

            _firstObjectId = data.FirstObjectId;
            _secondObjectId = data.SecontObjectId;
            _recipetResultId = data.ResultObjectId;
        }

        public override void Start()
        {
            // The window is opened by the name ReceiptWindow and cast to RecipeWindow.
            var window = (RecipeWindow)UIController.OpenWindow("ReceiptWindow");
            window.Init(_firstObjectId, _secondObjectId, _recipetResultId);
            Complete();
        }
    }
}
