/*
 * Lists every placeable element and every panel category as an asset. Lookups scan the lists,
 * returning the first match by prefab name or type, or all elements of a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    /// <summary>
    /// Every placeable element and every panel category.
    /// </summary>
    public class GlobalConfig : ScriptableObject
    {
        public List<DragElementData> Elements = new List<DragElementData>();
        public List<CategoryData> Categories = new List<CategoryData>();

        public DragElementData GetDragElementDataByPrefabName(string prefabName)
        {
            // Returns null when no element has that prefab name.
            return Elements.FirstOrDefault(e => e.PrefabName == prefabName);
        }

        public List<DragElementData> GetDragElementDatasByType(ElementTypes type)
        {
            // A new list is built on each call, and it is empty when no element has the type.
            return Elements.Where(e => e.ElementType == type).ToList();
        }

        public CategoryData GetCategoryDataByType(ElementTypes type)
        {
            // Returns null when no category has the type.
            return Categories.FirstOrDefault(c => c.Type == type);
        }
    }

    [Serializable]
    public class DragElementData
    {
        public string PrefabName;
        public ElementTypes ElementType;
        public SurfaceType SurfaceType;
        /// <summary>
        /// An element's size is 1 unless set otherwise.
        /// </summary>
        public int Size = 1;
    }

    public enum SurfaceType
    {
        Forest,
        North,
        Sand,
        Water
    }

    public class CategoryDataContainer : ScriptableObject
    {
    }
}
