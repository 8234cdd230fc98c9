using System;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// A window opened by UIController; its button, if it has one, closes it.
    /// </summary>
    public class Window : MonoBehaviour
    {
        public event Action Closing;

        private void Awake()
        {
            GetComponent<Button>()?.onClick.AddListener(Close);
        }

        public void Close()
        {
            if (!this)
                return;
            Closing?.Invoke();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shows the recipe of two ingredients and their result.
    /// </summary>
    public class RecipeWindow : Window
    {
        public string FirstObjectId { get; private set; }
        public string SecondObjectId { get; private set; }
        public string ResultObjectId { get; private set; }

        public void Init(string firstObjectId, string secondObjectId, string resultObjectId)
        {
            FirstObjectId = firstObjectId;
            SecondObjectId = secondObjectId;
            ResultObjectId = resultObjectId;
        }
    }
}
