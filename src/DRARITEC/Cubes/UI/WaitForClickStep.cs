/*
 * Waits for a click on the scene locator whose LocatorId matches the template's ProxyObjectId,
 * while the tutorial window shows a click animation on it. The click closes the window and
 * completes the step.
 */
using System;
using Assets.Scripts.UI;
using UniRx;

namespace DRARITEC.Cubes.UI
{
    using System.Linq;
    using UnityEngine;
    
    /// <summary>
    /// Ждем пока пользователь кликнет по елементу
    /// </summary>
    public class WaitForClickStep : TutorialStepBase
    {
        private string _locatorElementId;

        private TutorialWindow _window;
        
        private TutorialLocatorBase _locator;
        
        public override void Setup(string stepId,TutorialStepTemplate data)
        {
            base.Setup(stepId,data);
            _locatorElementId = data.ProxyObjectId;
        }

        public override void Start()
        {
            _locator = UnityEngine.Object.FindObjectsOfType<TutorialLocatorBase>().FirstOrDefault(prx => prx.LocatorId == _locatorElementId);
            // A missing locator is logged and the step completes immediately, so the tutorial
            // moves on instead of waiting.
            if(_locator == null)
            {
                Debug.LogErrorFormat("Tutorial Locator with id {0} not found",_locatorElementId);
                Complete();
                return;
            }
            
            _locator.OnClickAction += OnClick;

            _window = (TutorialWindow)UIController.OpenWindow("TutorialWindow");
            _window.SetAnimationTargetClick(_locator.LocationTransform, false);

        }

        private void OnClick()
        {
            // Unhooked first so that a second click cannot complete the step twice.
            _locator.OnClickAction -= OnClick;
            _window.CompleteTarget();
            _window.Close();
            Complete();
        }

        public override void Dispose()
        {
            // Null when Start never ran or found no matching locator.
            if (_locator != null)
                _locator.OnClickAction -= OnClick;
            UIController.CloseWindow(_window);
        }
    }
}
