/*
 * Tutorial step that has the player swipe the placed marker onto a chosen terrain tile. Start
 * picks the first terrain object with free space above a cell lying off the marker's last row and
 * column, and animates a swipe hint toward the cell above it. Update then polls each frame until
 * the marker sits on that cell while input is in its drag-timer state, forces the timer to finish
 * and completes.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Generic.Extensions;
using DRARITEC.UI.Panel;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class MarkerSwipeStep : TutorialStepBase
    {
        private MarkerController _marker;
        private IntVector3 _targetIndex;

        private TutorialWindow tutorialWindow;

        [Dependency]
        public InputController InputController {get; private set;}

        public override void Start()
        {
            base.Start();

            TutorialController.TutorialMarkerTimerControl = true;

            _marker = DragController.InstantiatedMarker;
            // First throws InvalidOperationException when no terrain object qualifies, so the
            // scene needs at least one.
            var targetObject = GameController.DragObjects.First(bdo => (bdo.Cells.Any(c => c.Index.X != _marker.LastCellIndex.X && c.Index.Z != _marker.LastCellIndex.Z)) && bdo.ElementType == ElementTypes.Terrain && CellsContainer.IsEmptyAbove(bdo.Cells[0].Index));
            // The target is the cell directly above the chosen object's first cell.
            _targetIndex = targetObject.Cells[0].Index + IntVector3.Up;

            tutorialWindow = (TutorialWindow)UIController.OpenWindow("TutorialWindow");
            tutorialWindow.SetAnimationTransformTargetSwipe(_marker.transform, CellsContainer.GetCellPosition(_targetIndex));
        }

        public override void Complete()
        {
            tutorialWindow.CompleteTarget();
            tutorialWindow.Close();
            base.Complete();
        }

        public override void Dispose()
        {
            if (tutorialWindow == null)
                return;
            tutorialWindow.CompleteTarget();
            tutorialWindow.Close();
        }

        public override void Update()
        {
            base.Update();

            // The Unity bool check on _marker also treats a destroyed marker as absent; clearing
            // it below keeps this from completing twice.
            if (!_marker || InputController.State != InputStates.DraggingObjectsTimer || _marker.LastCellIndex != _targetIndex)
                return;
            
            _marker.ForciblyCompleteTimer();
            _marker = null;
            Complete();
        }
    }
}
