/*
 * Instantiates window prefabs from WindowPrefabs, matched by GameObject name, finds open windows
 * by type, and closes them through Window.Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// Opens windows from their prefabs by name and finds the open ones.
    /// </summary>
    public class UIController : MonoBehaviour
    {
        public List<Window> WindowPrefabs;

        public Window OpenWindow(string windowName)
        {
            // The first prefab whose name matches; an unknown name logs an error and the caller
            // gets null.
            var prefab = WindowPrefabs.FirstOrDefault(w => w.name == windowName);
            if (prefab == null)
            {
                Debug.LogErrorFormat("Window {0} not found", windowName);
                return null;
            }
            return Instantiate(prefab);
        }

        public Window GetWindow(Type type)
        {
            // The first window found that is of the type or a subclass, so typeof(Window) matches
            // any open window.
            return FindObjectsOfType<Window>().FirstOrDefault(type.IsInstanceOfType);
        }

        public void CloseWindow(Window window)
        {
            if (window != null)
                window.Close();
        }
    }
}
