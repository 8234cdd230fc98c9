/*
 * Waits until the player has filled the ground area. After every drop it counts the free top cells
 * in a square region and completes once no more than the template's FreeCellsOnScene remain free.
 * While waiting, the object panel is unlocked and the category panel locked; completing locks the
 * panel again.
 */
namespace DRARITEC.Cubes.UI
{
    using Cells;
    using Game;
    using MoveObject;
    using UnityDI;
    using UnityEngine;

    public class WaitForCellsFilledStep : TutorialStepBase
    {
        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }
        
        private int _freeCellsCountMax;
        private float _expanceValue;
        
        public override void Setup(string stepId,TutorialStepTemplate data)
        {
            base.Setup(stepId,data);
            _freeCellsCountMax = data.FreeCellsOnScene;
            // Read when Setup runs, which TutorialController does for every step at Start, so a
            // later change to the expanse is not seen here.
            _expanceValue = GroundBorderManager.CurrentExpanseValue;
        }

        public override void Start()
        {
            base.Start();
            PanelsController.LockCategotyPanel(true);
            PanelsController.LockPanel(false);
            DragController.OnDragObjectDropped += OnDrop;
        }

        public override void Complete()
        {
            base.Complete();
            PanelsController.LockPanel(true);
            // Unsubscribing here prevents later drops from calling Complete again.
            DragController.OnDragObjectDropped -= OnDrop;
        }

        public override void Dispose()
        {
            // Removes the handler again in case the step is disposed while still waiting.
            DragController.OnDragObjectDropped -= OnDrop;
        }

        private void OnDrop(BaseDragObject dragObject)
        {
            int count = 0;
            
            // Scans x and z from 0 while they are below the expanse at height 0. A value of 3
            // checks 9 cells, and 3.5 checks 16, since 3 is still below 3.5.
            for (var x = 0; x < _expanceValue; x++)
            for (int z = 0; z < _expanceValue; z++)
            {
                IntVector3 cellVector3 = new IntVector3(x, 0, z);
                
                // Checks the top non-terrain cell above each ground cell; a null result is not
                // counted as free.
                var cell = CellsContainer.GetNotTerrainCellAbove(CellsContainer[cellVector3]);
                
                //если в этой клетке нету объекта
                if (cell != null && cell.IsFree)
                    count++;

                // Stops as soon as more cells are free than allowed. With a maximum of 2, the
                // third free cell ends the check without completing.
                if (count > _freeCellsCountMax)
                {
                    return;
                }
            }
            Complete();
        }
    }
}
