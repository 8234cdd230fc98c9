/*
 * Builds the icon panel from GlobalConfig when the scene starts and keeps two separate locks: one
 * for which categories the player may pick, and one for whether icons can be dragged at all.
 * Unlocked categories start from PlayerProgress and grow through UnlockCategory only for this
 * session. Each icon's lock is read again from PlayerProgress whenever UpdateIconLock runs.
 * CurrentCategory is a ReactiveProperty, so subscribers see each tab change.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// The panel of element icons, one tab a category. Locking the panel stops icon drags;
    /// locking the categories stops the player's tabs.
    /// </summary>
    public class PanelsController : SceneObject
    {
        public List<IconController> Icons = new List<IconController>();

        /// <summary>
        /// Categories open in this session; filled from saved progress in Start and by
        /// UnlockCategory, and never written back to PlayerProgress from here.
        /// </summary>
        private readonly HashSet<ElementTypes> _unlockedCategories = new HashSet<ElementTypes>();

        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        public ReactiveProperty<ElementTypes> CurrentCategory { get; } = new ReactiveProperty<ElementTypes>();

        public bool IsLocked { get; private set; }

        public bool IsCategoryPanelLocked { get; private set; }

        /// <summary>
        /// Lays one icon per element along the bottom of the screen, by category.
        /// </summary>
        private void Start()
        {
            foreach (var category in GlobalConfig.Categories)
            {
                if (PlayerProgress.IsCategoryAvailable(category.Type))
                    _unlockedCategories.Add(category.Type);
                var elements = GlobalConfig.GetDragElementDatasByType(category.Type);
                for (int i = 0; i < elements.Count; i++)
                {
                    var iconObject = new GameObject(elements[i].PrefabName + "Icon", typeof(RectTransform));
                    iconObject.transform.SetParent(transform);
                    // Icons sit 150 apart from x 90 at height 120, so the third icon (i = 2) lands
                    // at x 390. Each category restarts at i = 0, so icons of different categories
                    // take the same spots.
                    iconObject.transform.position = new Vector3(90 + 150 * i, 120);
                    ((RectTransform)iconObject.transform).sizeDelta = new Vector2(140, 140);
                    var icon = iconObject.AddComponent<IconController>();
                    icon.Data = elements[i];
                    icon.CategoryData = category;
                    Icons.Add(icon);
                    // Runs just after the icon is added, so its lock reflects saved progress from
                    // the start; the scan also refreshes any earlier icon with the same prefab
                    // name.
                    UpdateIconLock(elements[i].PrefabName);
                }
            }
        }

        public bool IsCategoryLocked(ElementTypes type) => !_unlockedCategories.Contains(type);

        public void LockPanel(bool isLock) => IsLocked = isLock;

        public void LockCategotyPanel(bool isLock) => IsCategoryPanelLocked = isLock;

        public void UnlockCategory(CategoryData category) => _unlockedCategories.Add(category.Type);

        public void UpdateIconLock(string prefabName)
        {
            // All icons sharing the prefab name get the same lock, read from PlayerProgress at the
            // time of the call.
            foreach (var icon in Icons.Where(i => i.Data.PrefabName == prefabName))
                icon.IsLocked = !PlayerProgress.IsObjectAvailable(prefabName);
        }

        public IconController GetIconControllerByPanelElement(DragElementData data)
        {
            // The first icon whose Data equals the given data, or null when there is none.
            return Icons.FirstOrDefault(i => i.Data == data);
        }

        public void OpenCategory(ElementTypes type) => CurrentCategory.Value = type;

        /// <summary>
        /// Has the same effect as OpenCategory and checks no locks, unlike SelectCategory.
        /// </summary>
        public void ScrollToType(ElementTypes type) => CurrentCategory.Value = type;

        /// <summary>
        /// The player's tab: refused while the categories are locked or that one is.
        /// </summary>
        public bool SelectCategory(ElementTypes type)
        {
            // For example, the tab of a category missing from _unlockedCategories returns false,
            // and CurrentCategory keeps its value.
            if (IsCategoryPanelLocked || IsCategoryLocked(type))
                return false;
            OpenCategory(type);
            return true;
        }
    }
}
