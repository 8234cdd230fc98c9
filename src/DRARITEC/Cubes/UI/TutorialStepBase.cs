/*
 * Common base for tutorial steps. It holds the injected scene services the steps use, the id and
 * statistics value copied from the template in Setup, and the OnCompleteStep subject through which
 * TutorialController learns that a step has finished. Subclasses override Start, Update, Complete
 * and Dispose as needed.
 */
namespace DRARITEC.Cubes.UI
{
    using System;
    using Cells;
    using Config;
    using Game;
    using MoveObject;
    using Save;
    using UI.Dreams;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UniRx;
    using UnityEngine;

    public class TutorialStepBase : IInitializable, ITutorialStep
    {
        public String StepId;
        /// <summary>
        /// TutorialController compares this with StatisticsEventData.none to decide whether
        /// finishing the step sends a statistics event.
        /// </summary>
        public Statistics.StatisticsEventData dataStat;
        
        /// <summary>
        /// TutorialController subscribes here before calling Start.
        /// </summary>
        public Subject<TutorialStepBase> OnCompleteStep = new Subject<TutorialStepBase>();
        [Dependency]
        public TutorialController TutorialController { get; set; }
        [Dependency]
        public GlobalConfig GlobalConfig { get; set; }
        
        [Dependency]
        public PanelsController PanelsController { get; set; }
        [Dependency]
        public GameController GameController { get; set; }
        [Dependency]
        public UIController UIController { get; set; }
        
        [Dependency]
        public PlayerProgress PlayerProgress { get; set; }
        [Dependency]
        public global::Cubes.prototype.DragController DragController { get; set; }
        [Dependency]
        public CameraGroup CameraGroup { get; set; }
        
        [Dependency]
        public Camera Camera { get; private set; }
        
        [Dependency]
        public CellsContainer CellsContainer { get; set; }
        [Dependency]
        public DreamsController DreamsController { get; set; }

        /// <summary>
        /// Обновление
        /// </summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// Старт
        /// </summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// Завершить шаг
        /// </summary>
        public virtual void Complete()
        {
            if (OnCompleteStep == null)
                return;

            // Subscribers run synchronously, so the controller starts the next step before
            // Complete returns; OnCompleted then ends the stream.
            OnCompleteStep.OnNext(this);
            OnCompleteStep.OnCompleted();
        }

        /// <summary>
        /// Настроить шаг 
        /// </summary>
        /// <param name="data"></param>
        public virtual void Setup(string stepId,TutorialStepTemplate data)
        {
            StepId = stepId;
            dataStat = data.statData;
        }

        public virtual void Dispose()
        {
            
        }

        public void Initialize()
        {
        }

        protected TutorialWindow GetTutorialWindow()
        {
            // Opens the window by name; the as-cast yields null if the opened window is not a
            // TutorialWindow.
            return UIController.OpenWindow("TutorialWindow") as TutorialWindow;
        }
    }
}
