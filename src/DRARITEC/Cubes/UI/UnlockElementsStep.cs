/*
 * Grants the categories and elements listed in the step template. Each category is added to
 * PlayerProgress and unlocked on the panel, and each element is added with its icon lock
 * refreshed. The step completes at once inside Start.
 */
namespace DRARITEC.Cubes.UI
{
    using System.Collections.Generic;
    using FluffyUnderware.DevTools.Extensions;
    using DRARITEC.UI.Panel;
    using UnityEngine;

    public class UnlockElementsStep : TutorialStepBase
    {
        private string[] _unlockElements;

        private List<ElementTypes> _unlockСategories;

        public override void Start()
        {
            _unlockСategories.ForEach(cat =>
            {
                //разлочка категории
                PlayerProgress.AddNewAvalibleCategory(cat);
                CategoryData catData = GlobalConfig.GetCategoryDataByType(cat);
                PanelsController.UnlockCategory(catData);
            });
            
            // Elements are handled after categories, so an element's icon is refreshed once its
            // category is unlocked.
            _unlockElements.ForEach(elem =>
            {
                //разлочка элементов
                PlayerProgress.AddNewAvalibleElement(elem);
                PanelsController.UpdateIconLock(elem);
            });
            

            Complete();
        }

        /// <summary>
        /// Repeats the unlocks from Start, so a step disposed without running still leaves the
        /// player with the same categories and elements. This happens when CompleteTutorial drains
        /// the queue early.
        /// </summary>
        public override void Dispose()
        {
            _unlockСategories.ForEach(cat =>
            {
                //разлочка категории
                PlayerProgress.AddNewAvalibleCategory(cat);
                CategoryData catData = GlobalConfig.GetCategoryDataByType(cat);
                PanelsController.UnlockCategory(catData);
            });
            
            _unlockElements.ForEach(elem =>
            {
                //разлочка элементов
                PlayerProgress.AddNewAvalibleElement(elem);
                PanelsController.UpdateIconLock(elem);
            });
        }

        public override void Setup(string stepId,TutorialStepTemplate data)
        {
            base.Setup(stepId,data);

            // Both lists come straight from the template; a null list makes Start and Dispose
            // throw.
            _unlockElements = data.UnlockElements;
            _unlockСategories = data.UnlockСategories;
        }
    }
}
