/*
 * Creates drag objects from element data and places them on grid cells, linking cell and object
 * both ways and keeping each placed object in DragObjects. PlaceDragObject by index creates the
 * object and then places it in one step. RemoveDragObject undoes the cell links and the list entry
 * but leaves the GameObject in the scene. The cells container is looked up in the scene on first
 * use.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Cubes.Game
{
    /// <summary>
    /// Makes and places the island's objects and keeps every placed one, ground included.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Placed objects in placement order; GetDragObjectById returns the first one whose prefab
        /// name matches.
        /// </summary>
        public List<BaseDragObject> DragObjects = new List<BaseDragObject>();

        private CellsContainer _cellsContainer;

        /// <summary>
        /// Found in the scene on first use and cached; if none is found, the field stays null and
        /// the next access searches again.
        /// </summary>
        private CellsContainer CellsContainer => _cellsContainer ?? (_cellsContainer = FindObjectOfType<CellsContainer>());

        public BaseDragObject GetDragObjectById(string prefabName)
        {
            return DragObjects.FirstOrDefault(o => o.Data.PrefabName == prefabName);
        }

        /// <summary>
        /// An object of that element, standing nowhere yet: terrain is a TerrainEntity.
        /// </summary>
        public BaseDragObject CreateDragObject(DragElementData data)
        {
            var gameObject = new GameObject(data.PrefabName);
            // Terrain gets the TerrainEntity subclass, so type checks such as dragged is
            // TerrainEntity can tell ground from other objects.
            var dragObject = data.ElementType == ElementTypes.Terrain ? gameObject.AddComponent<TerrainEntity>() : gameObject.AddComponent<BaseDragObject>();
            dragObject.Data = data;
            return dragObject;
        }

        public BaseDragObject PlaceDragObject(DragElementData data, IntVector3 index)
        {
            var dragObject = CreateDragObject(data);
            PlaceDragObject(dragObject, CellsContainer[index]);
            return dragObject;
        }

        public void PlaceDragObject(BaseDragObject dragObject, Cell cell)
        {
            cell.CellObject = dragObject;
            // The object now occupies just this one cell, whatever its Size, and any earlier Cells
            // array is replaced.
            dragObject.Cells = new[] { cell };
            dragObject.transform.position = CellsContainer.GetCellPosition(cell.Index);
            DragObjects.Add(dragObject);
        }

        /// <summary>
        /// Frees the object's cells; the object itself stays.
        /// </summary>
        public void RemoveDragObject(BaseDragObject dragObject)
        {
            // Clears each cell the object occupies, so taps on those cells no longer find it; the
            // object's own Cells array is left as it was.
            foreach (var cell in dragObject.Cells)
                cell.CellObject = null;
            DragObjects.Remove(dragObject);
        }
    }
}
