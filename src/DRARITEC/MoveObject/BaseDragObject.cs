using System;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.MoveObject
{
    /// <summary>
    /// An element standing on the island, or dragged over it.
    /// </summary>
    public class BaseDragObject : MonoBehaviour
    {
        public static event Action<BaseDragObject> OnStartDrag;
        public static event Action<BaseDragObject> OnDropDragObject;
        public static event Action<BaseDragObject> OnCraftDragObject;
        public static event Action<BaseDragObject> OnDestroyDragObject;

        public DragElementData Data;

        public Cell[] Cells = new Cell[0];

        public ElementTypes ElementType => Data.ElementType;

        public int GetSize => Data.Size;

        public void StartDrag() => OnStartDrag?.Invoke(this);

        public void Drop() => OnDropDragObject?.Invoke(this);

        public void Craft() => OnCraftDragObject?.Invoke(this);

        public void DestroyDragObject()
        {
            OnDestroyDragObject?.Invoke(this);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A block of ground; the cells above it are where other objects stand.
    /// </summary>
    public class TerrainEntity : BaseDragObject
    {
    }
}
