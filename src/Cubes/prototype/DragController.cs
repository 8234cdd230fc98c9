using System;
using Cubes.Craft;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using Statistics;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Cubes.prototype
{
    /// <summary>
    /// Drags an element from its panel icon, or a placed object, under a floor marker, and drops,
    /// crafts, returns or deletes it.
    /// </summary>
    public class DragController : SceneObject
    {
        public MarkerController MarkerPrefab;
        public RecycleBin RecycleBin;

        private Cell _homeCell;

        [Dependency]
        public GameController GameController { get; private set; }
        [Dependency]
        public CellsContainer CellsContainer { get; private set; }
        [Dependency]
        public InputController InputController { get; private set; }
        [Dependency]
        public PanelsController PanelsController { get; private set; }
        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }
        [Dependency]
        public RecipiesContainer RecipiesContainer { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        public MarkerController InstantiatedMarker { get; private set; }

        public bool IsDraggingBlocked { get; set; }

        public event Action OnMarkerDestroyed;
        public event Action<BaseDragObject> OnDragObjectDropped;

        private void Start()
        {
            RecycleBin.Button.onClick.AddListener(DeleteDragObject);
        }

        /// <summary>
        /// Drags a new object of the icon's element onto the column. Refused while the panel or
        /// the icon is locked, dragging is blocked or another object is dragged.
        /// </summary>
        public bool StartDrag(IconController icon, IntVector3 column)
        {
            if (PanelsController.IsLocked || icon.IsLocked || !CanDrag(column))
                return false;
            icon.StopScaleAnimation();
            _homeCell = null;
            BeginDrag(GameController.CreateDragObject(icon.Data), column);
            return true;
        }

        /// <summary>
        /// Lifts a placed object off its cell; refused while something stands above it.
        /// </summary>
        public bool StartDrag(BaseDragObject dragObject)
        {
            var column = dragObject.Cells[0].Index;
            if (!CanDrag(column) || !CellsContainer.IsEmptyAbove(column))
                return false;
            _homeCell = CellsContainer[column];
            GameController.RemoveDragObject(dragObject);
            BeginDrag(dragObject, column);
            return true;
        }

        private bool CanDrag(IntVector3 column)
        {
            return !IsDraggingBlocked && !InstantiatedMarker && ColumnTop(column) != null;
        }

        /// <summary>
        /// The first cell of the column that holds no terrain.
        /// </summary>
        private Cell ColumnTop(IntVector3 column)
        {
            return CellsContainer.GetNotTerrainCellAbove(CellsContainer[column.SetY(0)]);
        }

        private void BeginDrag(BaseDragObject dragObject, IntVector3 column)
        {
            InstantiatedMarker = Instantiate(MarkerPrefab);
            InstantiatedMarker.Setup(this, dragObject);
            MoveMarker(column);
            InputController.State = InputStates.DraggingObjectsTimer;
            dragObject.StartDrag();
        }

        /// <summary>
        /// Moves the marker, and the dragged object with it, over another column.
        /// </summary>
        public bool MoveMarker(IntVector3 column)
        {
            var cell = ColumnTop(column);
            if (!InstantiatedMarker || cell == null)
                return false;
            var position = CellsContainer.GetCellPosition(cell.Index);
            InstantiatedMarker.LastCellIndex = cell.Index;
            InstantiatedMarker.transform.position = position;
            InstantiatedMarker.DragObject.Cells = new[] { cell };
            InstantiatedMarker.DragObject.transform.position = position;
            return true;
        }

        /// <summary>
        /// Places the dragged object in the marker's cell when it is free, or crafts it with the
        /// object there when a recipe pairs them; else refuses.
        /// </summary>
        public void DropDragObject()
        {
            var cell = CellsContainer[InstantiatedMarker.LastCellIndex];
            var dragObject = InstantiatedMarker.DragObject;
            if (cell.IsFree)
            {
                Place(dragObject, cell);
                RemoveMarker();
                return;
            }
            var recipe = RecipiesContainer.GetRecipeByIngredients(cell.CellObject.Data.PrefabName, dragObject.Data.PrefabName);
            if (recipe == null)
            {
                Debug.Log("Nothing is crafted from " + dragObject.Data.PrefabName + " and " + cell.CellObject.Data.PrefabName);
                return;
            }
            var ingredient = cell.CellObject;
            GameController.RemoveDragObject(ingredient);
            Destroy(ingredient.gameObject);
            Destroy(dragObject.gameObject);
            var result = GameController.PlaceDragObject(GlobalConfig.GetDragElementDataByPrefabName(recipe.Result), cell.Index);
            PlayerProgress.AddNewAvalibleElement(recipe.Result);
            PanelsController.UpdateIconLock(recipe.Result);
            result.Craft();
            RemoveMarker();
        }

        /// <summary>
        /// Places the dragged terrain in the marker's cell and goes on dragging another of it.
        /// </summary>
        public void DropTerrain()
        {
            var dragObject = InstantiatedMarker.DragObject;
            var cell = CellsContainer[InstantiatedMarker.LastCellIndex];
            if (!cell.IsFree)
                return;
            Place(dragObject, cell);
            InstantiatedMarker.DragObject = GameController.CreateDragObject(dragObject.Data);
            MoveMarker(cell.Index);
        }

        private void Place(BaseDragObject dragObject, Cell cell)
        {
            GameController.PlaceDragObject(dragObject, cell);
            dragObject.Drop();
            OnDragObjectDropped?.Invoke(dragObject);
            StatisticInfoAdapt.InfoForStatisticsFromDragObject(dragObject);
        }

        /// <summary>
        /// The Ufo: closes the marker without placing; a lifted object goes back to its cell.
        /// </summary>
        public void CloseMarker()
        {
            var dragObject = InstantiatedMarker.DragObject;
            if (_homeCell != null)
                GameController.PlaceDragObject(dragObject, _homeCell);
            else
                Destroy(dragObject.gameObject);
            RemoveMarker();
        }

        /// <summary>
        /// The recycle bin: deletes the dragged object.
        /// </summary>
        public void DeleteDragObject()
        {
            if (!InstantiatedMarker)
                return;
            InstantiatedMarker.DragObject.DestroyDragObject();
            RemoveMarker();
        }

        public void SetRecycleBinActive(bool active)
        {
            RecycleBin.SetActive(active);
        }

        private void RemoveMarker()
        {
            Destroy(InstantiatedMarker.gameObject);
            InstantiatedMarker = null;
            _homeCell = null;
            InputController.State = InputStates.None;
            OnMarkerDestroyed?.Invoke();
        }
    }
}
