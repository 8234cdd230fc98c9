/*
 * Tutorial step that teaches deleting an object. Start picks a random placed object that is
 * neither terrain nor a cube, marks it with a delete bubble and a pointing hand, and waits for a
 * drag to begin. The first drag start moves the hint to the recycle bin, and the next destroyed
 * drag object completes the step. Static drag events link these stages, so each handler removes
 * itself, and Complete and Dispose remove them again.
 */
using DRARITEC.Cubes.UI.Dreams;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class DeleteObjectTutorialStep : TutorialStepBase
    {
        private BaseDragObject _deleteObject;
        private TutorialWindow _tutorialWindow;

        private LocatorMarker _marker;

        public override void Start()
        {
            base.Start();
            TutorialController.TutorialMarkerTimerControl = true;
            TutorialController.TutorialMarkerDeleteControl = true;

            TutorialController.IsDropStep = true;
            // The randomly chosen object becomes both the tutorial's drag target and the anchor of
            // the click hint.
            _deleteObject = GameController.DragObjects.Where(bdo => bdo.ElementType != ElementTypes.Terrain && bdo.ElementType != ElementTypes.Cubes).RandomElement();

            DreamsController.AddTutorialDeleteBuble(_deleteObject);

            TutorialController.TargetDragObject = _deleteObject;
            BaseDragObject.OnStartDrag += OnStartDrag;

            _tutorialWindow = UIController.OpenWindow("TutorialWindow") as TutorialWindow;
            _tutorialWindow.SetAnimationTargetClickAtTransform(_deleteObject.transform, showHand: true);
        }

        private void OnStartDrag(BaseDragObject obj)
        {
            // Removing itself first means only the first drag is handled; from here the step waits
            // for a destroy event instead.
            BaseDragObject.OnStartDrag -= OnStartDrag;
            BaseDragObject.OnDestroyDragObject += OnDestroyDragObject;

            DreamsController.DestroyDreamCorner();
            DragController.SetRecycleBinActive(true);

            DragController.IsDraggingBlocked = true;

            _tutorialWindow.CompleteTarget();

            Vector3[] corners = new Vector3[4];
            DragController.RecycleBin.GetComponent<RectTransform>().GetWorldCorners(corners);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so this is
            // three eighths along the diagonal from top-left to bottom-right: for a bin spanning
            // (0,0) to (80,80), (0,80) + (80,-80) * 0.375 = (30,50).
            var target = corners[1] + (corners[3] - corners[1]) * 3f / 8f;

            _tutorialWindow.RevertX();
            _tutorialWindow.SetAnimationTargetClick(target, showHand: false);
            TutorialController.TutorialMarkerDeleteControl = false;
        }

        private void OnDestroyDragObject(BaseDragObject dragObject)
        {
            BaseDragObject.OnDestroyDragObject -= OnDestroyDragObject;

            Complete();
        }

        public override void Complete()
        {
            DragController.RecycleBin.SetActive(false);
            DragController.IsDraggingBlocked = false;

            // Removing a handler that is not subscribed has no effect, so repeating this after
            // OnStartDrag removed itself changes nothing.
            BaseDragObject.OnStartDrag -= OnStartDrag;
            _tutorialWindow.CompleteTarget();
            _tutorialWindow.Close();

            base.Complete();
        }

        public override void Dispose()
        {
            base.Dispose();
            BaseDragObject.OnStartDrag -= OnStartDrag;
            BaseDragObject.OnDestroyDragObject -= OnDestroyDragObject;

            DragController.RecycleBin.Button.onClick.RemoveListener(Complete);
            DragController.IsDraggingBlocked = false;
            UIController.CloseWindow(_tutorialWindow);
        }
    }
}
