using UnityEngine;
using UnityEngine.UI;

namespace Cubes.prototype
{
    /// <summary>
    /// The bin that deletes the dragged object; shown only while it may be used.
    /// </summary>
    public class RecycleBin : MonoBehaviour
    {
        public Button Button => GetComponent<Button>();

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
