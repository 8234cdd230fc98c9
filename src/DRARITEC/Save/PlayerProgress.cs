/*
 * Keeps the player's progress as one JSON object under a PlayerPrefs key and reads it on the first
 * access to Data. Changes live in memory until Save writes the whole object back; nothing in this
 * class saves automatically. Init forces the load and then raises OnInit.
 */
using System;
using System.Collections.Generic;
using DRARITEC.UI.Panel;
using Newtonsoft.Json;
using UnityEngine;

namespace DRARITEC.Save
{
    /// <summary>
    /// The player's completed tutorial steps, available categories and elements, kept in
    /// PlayerPrefs. Loaded on first use.
    /// </summary>
    public class PlayerProgress
    {
        private const string SaveKey = "PlayerProgress";

        private ProgressData _data;

        public event Action OnInit;

        /// <summary>
        /// When nothing is saved yet, the default "{}" gives a ProgressData whose lists are empty,
        /// from their initializers.
        /// </summary>
        private ProgressData Data => _data ?? (_data = JsonConvert.DeserializeObject<ProgressData>(PlayerPrefs.GetString(SaveKey, "{}")));

        public void Init()
        {
            // The discard only forces the load, so OnInit subscribers can read the data right
            // away.
            _ = Data;
            OnInit?.Invoke();
        }

        public void Save()
        {
            PlayerPrefs.SetString(SaveKey, JsonConvert.SerializeObject(Data));
            PlayerPrefs.Save();
        }

        public bool IsTutorialComplete()
        {
            // The tutorial counts as complete once the final step's id has been recorded.
            return Data.CompletedSteps.Contains(Cubes.UI.TutorialConsts.StepComplete);
        }

        public void CompleteTutorialStep(string stepId)
        {
            // Each id is stored once, so repeated calls add no duplicates; the same rule holds for
            // categories and elements.
            if (!Data.CompletedSteps.Contains(stepId))
                Data.CompletedSteps.Add(stepId);
        }

        public void AddNewAvalibleCategory(ElementTypes category)
        {
            if (!Data.Categories.Contains(category))
                Data.Categories.Add(category);
        }

        public bool IsCategoryAvailable(ElementTypes category)
        {
            return Data.Categories.Contains(category);
        }

        public void AddNewAvalibleElement(string prefabName)
        {
            if (!Data.Elements.Contains(prefabName))
                Data.Elements.Add(prefabName);
        }

        public bool IsObjectAvailable(string prefabName)
        {
            return Data.Elements.Contains(prefabName);
        }

        private class ProgressData
        {
            public List<string> CompletedSteps = new List<string>();
            public List<ElementTypes> Categories = new List<ElementTypes>();
            public List<string> Elements = new List<string>();
        }
    }
}
