using System;
using Assets.Scripts.UI;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI.Dreams
{
    /// <summary>
    /// The islanders' dreams: a bubble asking for an object, and the mark on an object to delete.
    /// </summary>
    public class DreamsController : SceneObject
    {
        private Action _singleCubeDream;

        [Dependency]
        public UIController UIController { get; private set; }

        public bool IsEnabled { get; private set; } = true;

        public BaseDragObject DeleteBubleTarget { get; private set; }

        public bool HasSingleCubeDream => _singleCubeDream != null;

        public void SetEnable(bool enable)
        {
            IsEnabled = enable;
        }

        /// <summary>
        /// Opens the bubble and calls back once a cube is placed.
        /// </summary>
        public void AddTutorialDreamForSingleCube(Action onFulfilled)
        {
            UIController.OpenWindow(nameof(BubleWindow));
            _singleCubeDream = onFulfilled;
            BaseDragObject.OnDropDragObject += CheckSingleCubeDream;
        }

        private void CheckSingleCubeDream(BaseDragObject dragObject)
        {
            if (dragObject.ElementType != ElementTypes.Cubes)
                return;
            BaseDragObject.OnDropDragObject -= CheckSingleCubeDream;
            var onFulfilled = _singleCubeDream;
            _singleCubeDream = null;
            Debug.Log("Dream fulfilled: " + dragObject.Data.PrefabName);
            onFulfilled();
        }

        public void AddTutorialDeleteBuble(BaseDragObject dragObject)
        {
            DeleteBubleTarget = dragObject;
        }

        public void DestroyDreamCorner()
        {
            DeleteBubleTarget = null;
        }

        private void OnDestroy()
        {
            BaseDragObject.OnDropDragObject -= CheckSingleCubeDream;
        }
    }

    /// <summary>
    /// The map of dreams; its button reports a click.
    /// </summary>
    public class DreamMap : MonoBehaviour
    {
        public event Action OnClick;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => OnClick?.Invoke());
        }
    }
}
