/*
 * Completes when any drag object starts being dragged, closing the bubble window. OnStartDrag is a
 * static event, so both the handler and Dispose remove the subscription to keep this step from
 * reacting to later drags.
 */
namespace DRARITEC.Cubes.UI
{
    using MoveObject;

    public class WaitForDragStep : TutorialStepBase
    {
        public override void Start()
        {
            base.Start();
            BaseDragObject.OnStartDrag += OnStartDragObject;
        }

        private void OnStartDragObject(BaseDragObject obj)
        {
            BaseDragObject.OnStartDrag -= OnStartDragObject;
            
            var buble = UIController.GetWindow(typeof(Assets.Scripts.UI.BubleWindow));
            UIController.CloseWindow(buble);
            
            Complete();
        }

        public override void Dispose()
        {
            base.Dispose();
            BaseDragObject.OnStartDrag -= OnStartDragObject;
        }
    }
}
