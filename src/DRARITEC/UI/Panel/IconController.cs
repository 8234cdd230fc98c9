using DRARITEC.Cubes.Config;
using UnityEngine;

namespace DRARITEC.UI.Panel
{
    /// <summary>
    /// An element's icon on the panel, dragged onto the island.
    /// </summary>
    public class IconController : MonoBehaviour
    {
        public DragElementData Data;
        public CategoryData CategoryData;

        public bool IsLocked { get; set; }

        public bool IsScaleAnimating { get; private set; }

        /// <summary>
        /// Pulses until the icon is dragged.
        /// </summary>
        public void SetScaleAnimation()
        {
            IsScaleAnimating = true;
        }

        public void StopScaleAnimation()
        {
            IsScaleAnimating = false;
        }
    }
}
