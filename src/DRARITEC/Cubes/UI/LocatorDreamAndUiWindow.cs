/*
 * Two tutorial locators that report through OnClickAction: one fires on the first click of the
 * DreamMap on its GameObject, the other on every closing of its Window, and each points the
 * tutorial at a transform set in the inspector.
 */
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.UI.Dreams;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.Cubes.UI
{
    public class LocatorDream : TutorialLocatorBase 
    {
        [SerializeField] 
        private Transform _locator;

        private DreamMap _dreamMapController;

        private void Awake()
        {
            _dreamMapController = GetComponent<DreamMap>();
            _dreamMapController.OnClick += DreamMapControllerOnClick;
        }

        private void DreamMapControllerOnClick()
        {
            // Unsubscribed on the first click, so this locator reports at most once per component.
            _dreamMapController.OnClick -= DreamMapControllerOnClick;

            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform
        {
            get
            {
                return _locator.transform;
            }
        }
    }

    public class LocatorUiWindow : TutorialLocatorBase
    {
        [SerializeField]
        private Transform _unknowObjectIcon;

        private void Awake()
        {
            GetComponent<Window>().Closing += WindowClosing;
        }

        private void WindowClosing()
        {
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform
        {
            get
            {
                return _unknowObjectIcon;
            }
        }
    }
}
