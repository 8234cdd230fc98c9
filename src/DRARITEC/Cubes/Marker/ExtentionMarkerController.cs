using System;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Marker
{
    /// <summary>
    /// The marker on the island's border; its button offers the extension.
    /// </summary>
    public class ExtentionMarkerController : MonoBehaviour
    {
        public event Action OnExtentionMarkerClick;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => OnExtentionMarkerClick?.Invoke());
        }
    }
}
