using DRARITEC.Cubes.Marker;
using UnityEngine;

namespace DRARITEC.Cubes.Game
{
    /// <summary>
    /// The island's border: its side in cells and the marker that offers to extend it.
    /// </summary>
    public class GroundBorderManager : MonoBehaviour
    {
        public int CurrentExpanseValue = 5;

        public ExtentionMarkerController ExtentionMarker;

        public void SetExtensionMarkerActive(bool active)
        {
            ExtentionMarker.gameObject.SetActive(active);
        }

        public void ShowExtensionMarker()
        {
            SetExtensionMarkerActive(true);
        }
    }

    public class SceneController : MonoBehaviour
    {
    }
}
