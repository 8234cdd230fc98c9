/*
 * Tutorial locator that passes each marker-button click of the MarkerController on its GameObject
 * to OnClickAction and points the tutorial at a transform set in the inspector.
 */
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using UnityEngine;
using UnityEngine.UI;
using DRARITEC.Cubes.Cells;

namespace DRARITEC.Cubes.UI
{
    public class LocatorMarker : TutorialLocatorBase
    {
        [SerializeField] 
        private Transform _locator;

        private MarkerController _marker;

        private void Awake()
        {
            _marker = GetComponent<MarkerController>();
            _marker.OnMarkerButtonClick += OnMarkerButtonClick;
        }

        private void OnMarkerButtonClick()
        {
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform
        {
            get => _locator.transform;
        }
    }
}
