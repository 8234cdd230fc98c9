/*
 * String identifiers for tutorial stages. In this code only StepComplete is used:
 * TutorialController passes it to PlayerProgress to record that the whole tutorial is done.
 */
namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// Константы для туториала
    /// </summary>
    public class TutorialConsts
    {
        public const string StepPrepareDrag = "StepPrepareDrag";
        public const string StepDrag = "StepDrag";
        public const string StepPrepareDelete = "PrepareDelete";
        public const string StepDelete = "StepDelete";
        public const string StepExpansion = "StepExpansion";
        public const string StepComplete = "StepComplete";
    }
}
