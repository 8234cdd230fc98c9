/*
 * Drives the floor marker under a dragged object. Setup must run before its buttons or timer fire,
 * because each of them ends by calling the DragController it was given. Tapping the marker, or
 * letting the countdown run out, drops the object; the Ufo button closes the marker instead.
 */
using System;
using DRARITEC.Cubes.Cells;
using DRARITEC.MoveObject;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Marker
{
    /// <summary>
    /// The floor marker under a dragged object: tapping it drops the object, its Ufo closes it,
    /// and its timer drops the object when it runs out.
    /// </summary>
    public class MarkerController : MonoBehaviour
    {
        public Transform Ufo;
        public float TimerDuration = 3;

        private global::Cubes.prototype.DragController _dragController;

        public event Action OnMarkerButtonClick;

        public BaseDragObject DragObject { get; set; }

        public IntVector3 LastCellIndex { get; set; }

        public float TimerValue { get; private set; }

        public bool IsTimerRunning { get; private set; }

        public void Setup(global::Cubes.prototype.DragController dragController, BaseDragObject dragObject)
        {
            _dragController = dragController;
            DragObject = dragObject;
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClickFloorMarker);
            // The lambda reads _dragController when clicked, not when added, so a Setup that runs
            // after Awake still takes effect.
            Ufo.GetComponent<Button>().onClick.AddListener(() => _dragController.CloseMarker());
        }

        public void OnClickFloorMarker()
        {
            OnMarkerButtonClick?.Invoke();
            _dragController.DropDragObject();
        }

        public void StartTimer()
        {
            // The countdown starts from the full TimerDuration in seconds; calling StartTimer
            // again restarts it from full.
            TimerValue = TimerDuration;
            IsTimerRunning = true;
        }

        public void ResetTimer()
        {
            TimerValue = 0;
            IsTimerRunning = false;
        }

        public void ForciblyCompleteTimer()
        {
            // The timer is reset first so that Update stops counting down before the drop runs.
            ResetTimer();
            _dragController.DropDragObject();
        }

        private void Update()
        {
            if (!IsTimerRunning)
                return;
            TimerValue -= Time.deltaTime;
            // A small margin above zero ends the timer: with the default 3 seconds at 60 frames a
            // second, it ends after about 180 frames.
            if (TimerValue <= 1e-4f)
                ForciblyCompleteTimer();
        }
    }
}
