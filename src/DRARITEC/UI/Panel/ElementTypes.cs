using System;

namespace DRARITEC.UI.Panel
{
    /// <summary>
    /// The kinds of placeable elements; each is a category of the panel.
    /// </summary>
    public enum ElementTypes
    {
        Terrain,
        Cubes,
        Objects
    }

    [Serializable]
    public class CategoryData
    {
        public ElementTypes Type;
    }
}
