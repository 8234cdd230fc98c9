/*
 * Asset holding the tutorial step definitions and a version number; each TutorialStepTemplate is a
 * flat record with settings for every step type, of which each step's Setup reads only its own
 * fields.
 */
using DRARITEC.UI.Panel;
using Statistics;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class TutorialStepsContainer : ScriptableObject
    {
        public int version = 0;
        public List<TutorialStepTemplate> Steps = new List<TutorialStepTemplate>();
    }

    [Serializable]
    public class TutorialStepTemplate
    {
        public TutorialStepType Type;

        public float Time = 0;

        public string PullObjectID = string.Empty;
        public string DropObjectID = string.Empty;

        public string FirstObjectId = string.Empty;
        public string SecontObjectId = string.Empty;
        public string ResultObjectId = string.Empty;

        public string BubleTargetObjectId = string.Empty;
        public string BubleIconObjectId = string.Empty;


        public bool BlockPanel = false;
        public bool BlockPanelCategory = false;
        public bool BubleDeleteIcon = false;

        public bool MarkerControlBlock;
        public bool MarkerEnableDelete;

        public string ProxyObjectId = string.Empty;

        public ElementTypes PanelType;
        /// <summary>
        /// Defaults to an array with one null entry, not an empty one.
        /// </summary>
        public string[] UnlockElements = new string[1];
        public List<ElementTypes> UnlockСategories = new List<ElementTypes>();

        public int FreeCellsOnScene = 1;

        public Vector3 CameraMovePoint;

        public bool AllowTutorialExtention = false;

        public bool EnableCameraMove = false;
        public bool CameraScaleWithTouches = false;
        public bool CameraPositiveMove = false;

        public StatisticsEventData statData = StatisticsEventData.none;

        public bool ShowSubscriptionOfferOnStart = false;
    }
}
