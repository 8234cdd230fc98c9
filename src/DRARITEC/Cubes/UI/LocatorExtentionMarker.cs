/*
 * Tutorial locator that forwards each click of the ExtentionMarkerController on the same
 * GameObject to OnClickAction and points the tutorial at a transform set in the inspector.
 */
using DRARITEC.Cubes.Marker;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.Cubes.UI
{
    public class LocatorExtentionMarker : TutorialLocatorBase
    {
        [SerializeField]
        private Transform _markerTransform;

        private ExtentionMarkerController _extentionMarker;

        private void Awake()
        {
            _extentionMarker = GetComponent<ExtentionMarkerController>();
            _extentionMarker.OnExtentionMarkerClick += OpenExtentionWindow;
        }

        private void OpenExtentionWindow()
        {
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform
        {
            get
            {
                return _markerTransform;
            }
        }
    }
}
