using System;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using DRARITEC.MoveObject;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Cubes.InputControl
{
    public enum InputStates
    {
        None,
        Blocked,
        DraggingObjectsTimer,
        CameraControlling
    }

    /// <summary>
    /// The player's touches: taps on cells and the camera gestures.
    /// </summary>
    public class InputController : SceneObject
    {
        private InputStates _state;
        private bool _gesture;

        [Dependency]
        public CameraGroup CameraGroup { get; private set; }
        [Dependency]
        public CellsContainer CellsContainer { get; private set; }
        [Dependency]
        public global::Cubes.prototype.DragController DragController { get; private set; }

        public event Action<BaseDragObject> OnClickDragObject;
        public event Action OnTerrainDragClick;

        /// <summary>
        /// Blocked while the camera flies, CameraControlling while a gesture lasts.
        /// </summary>
        public InputStates State
        {
            get => CameraGroup.IsFlying ? InputStates.Blocked : _gesture ? InputStates.CameraControlling : _state;
            set => _state = value;
        }

        /// <summary>
        /// Reports the object standing in the cell, the dragged one included, and a tap while
        /// terrain is dragged. False outside the grid.
        /// </summary>
        public bool TapCell(IntVector3 index)
        {
            var cell = CellsContainer[index];
            if (cell == null)
                return false;
            var marker = DragController.InstantiatedMarker;
            var dragged = marker ? marker.DragObject : null;
            var tapped = cell.CellObject ?? (dragged && dragged.Cells[0] == cell ? dragged : null);
            if (tapped)
                OnClickDragObject?.Invoke(tapped);
            if (dragged is TerrainEntity)
                OnTerrainDragClick?.Invoke();
            return true;
        }

        /// <summary>
        /// Fingers apart by a positive distance lower the camera. False when blocked or scaling
        /// is off.
        /// </summary>
        public bool Pinch(float distance)
        {
            return State != InputStates.Blocked && (_gesture = CameraGroup.Scale(-distance));
        }

        public bool Twist(float degrees)
        {
            return State != InputStates.Blocked && (_gesture = CameraGroup.Rotate(degrees));
        }

        /// <summary>
        /// A one-finger swipe moves the camera over the island.
        /// </summary>
        public bool Pan(float dx, float dz)
        {
            return State != InputStates.Blocked && (_gesture = CameraGroup.Move(dx, dz));
        }

        public void EndGesture()
        {
            _gesture = false;
        }
    }
}
