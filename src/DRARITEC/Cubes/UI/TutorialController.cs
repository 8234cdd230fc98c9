/*
 * Runs the tutorial as a queue of steps, built at Start from the templates in
 * TutorialStepsContainer. While the tutorial runs, the controller locks the panels, dreams, camera
 * gestures and joystick. It subscribes to each step's OnCompleteStep subject, so finishing one
 * step dequeues and starts the next. When the queue is empty, CompleteTutorial unlocks everything,
 * records StepComplete in PlayerProgress and saves. Per-frame Update calls are forwarded to the
 * current step, and if PlayerProgress already reports the tutorial complete, nothing is locked or
 * queued.
 */
namespace DRARITEC.Cubes.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Config;
    using Game;
    using MoveObject;
    using Save;
    using UI.Dreams;
    using DRARITEC.UI.Panel;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UniRx;
    using UnityEngine;
    using Random = System.Random;

    public class TutorialController : SceneObject
    {
        private DreamsController                _dreamsController;
        
        /// <summary>
        /// Step most recently dequeued. Update forwards to it, and CompleteTutorial disposes it
        /// when other steps are still queued.
        /// </summary>
        private ITutorialStep                   _currentStep;
        /// <summary>
        /// Steps in template order, filled once by InitSteps and drained one at a time by
        /// StartNextStep.
        /// </summary>
        private readonly Queue<ITutorialStep>   _steps = new Queue<ITutorialStep>();

        private PanelsController _panel;
        /// <summary>
        /// Assigned only in InitialiseController, and only when the tutorial is not yet complete;
        /// CompleteTutorial expects it to be set.
        /// </summary>
        private CameraControlJoystick  _joystick;

        [Dependency]
        public UIController UiController { get; private set; }
        [Dependency]
        public SceneController SceneController { get; private set; }
        
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }
        
        [Dependency]
        public Container Container { get; private set; }
        
        [Dependency]
        public TutorialStepsContainer Steps { get; private set; }
        [Dependency]
        public CameraGroup CameraGroup { get; private set; }
        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }

        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }

        public PanelsController PanelsController
        {
            get
            {
                // Looked up in the scene on first access and cached. A failed lookup leaves null,
                // so the next access searches the scene again.
                return _panel ?? (_panel = FindObjectOfType<PanelsController>());
            }
        }

        private DreamsController DreamsController
        {
            get
            {
                // Same lazy scene lookup as PanelsController, cached after the first successful
                // search.
                if (_dreamsController == null)
                {
                    _dreamsController = FindObjectOfType<DreamsController>();
                }

                return _dreamsController;
            }
        }

        //нужны для контроля над составными частями восстановительного туториала
        
        /// <summary>
        /// Контролл над таймером маркера
        /// </summary>
        public bool TutorialMarkerTimerControl { get; set; }

        /// <summary>
        /// Контролл над свайпом маркера
        /// </summary>
        public bool TutorialMarkerDeleteControl { get; set; }
        
        /// <summary>
        /// Контролл над свайпом маркера
        /// </summary>
        public bool TutorialMarkerMoveControl{ get; set; }
        
        /// <summary>
        /// Туториал завершён
        /// </summary>
        public bool IsTutorialComplete { get; private set; }
        
        /// <summary>
        /// Флаг для восстановительного туториала
        /// </summary>
        public bool IsTutorialExtentionStep { get; set; }
        
        /// <summary>
        /// Контроллер для Drop  шагов 
        /// </summary>
        public bool IsDropStep { get; set; }
        
        /// <summary>
        /// Цель перетягивания стрелок в туториале
        /// </summary>
        public BaseDragObject TargetDragObject { get; set; }
        

        /// <summary>
        /// Unity calls Start before this object's first Update, so the steps are queued and the
        /// first one started before any Update is forwarded.
        /// </summary>
        void Start()
        {
            InitialiseController();
        }
        
        /// <summary>
        /// Disposes the running step and empties the queue before reinitialising, so old steps
        /// neither keep their subscriptions nor run again; if progress now reports completion,
        /// initialisation stops after setting the flag.
        /// </summary>
        private void DebugResetOnReset()
        {
            if (_currentStep != null)
            {
                _currentStep.Dispose();
                _currentStep = null;
            }
            
            _steps.Clear();
            InitialiseController();
        }

        public void CompleteTutorial()
        {
            LockPanelOfCategory(false);
            //разблочить всё и всех
            FindObjectOfType<PanelsController>().LockPanel(false);
            DreamsController.SetEnable(true);
            TutorialMarkerDeleteControl = false;
            TutorialMarkerTimerControl = false;
            IsTutorialComplete = true;
            LockPanelOfCategory(false);

            Statistics.StatisticsSender.SendEvent(
                Statistics.StatisticsEventType.Tutorial.ToString(), //1 событие туториал
                Statistics.StatisticsEventData.complete +"", //2 благодаря какому окну
                new string[0]    //3 действие пользователя
            );

            // Steps are still queued only when the tutorial finishes early. The loop then disposes
            // the current step and each queued step in order as it drains the queue; after a
            // normal finish the queue is empty and nothing is disposed here.
            if (_steps.Count > 0)
            {
                for (var step = _currentStep; step != null; step = _steps.Count > 0 ? _steps.Dequeue() : null)
                    step.Dispose();
                
            }

            // Completion is recorded and saved before the joystick and camera gestures are
            // released.
            PlayerProgress.CompleteTutorialStep(TutorialConsts.StepComplete);
            PlayerProgress.Save();
            
            _joystick.IsInTutorial = false;
            _joystick.IsBlocked = false;

            CameraGroup.EnableCameraScaling(true);
            CameraGroup.EnableCameraMoving(true);
            CameraGroup.EnableCameraRotating(true);
        }
        
        /// <summary>
        /// Инициализировать контроллер 
        /// </summary>
        private void InitialiseController()
        {
            // Already finished in saved progress, so only the flag is set and the panels, camera
            // and joystick keep their normal state.
            if (PlayerProgress.IsTutorialComplete())
            {
                IsTutorialComplete = true;
                return;
            }
            
            DreamsController.SetEnable(false);
            
            LockPanelOfCategory(true);

            CameraGroup.EnableCameraScaling(false);
            CameraGroup.EnableCameraMoving(false);
            CameraGroup.EnableCameraRotating(false);
            
            // A CameraControlJoystick must exist in the scene, otherwise the next line throws a
            // NullReferenceException.
            _joystick = FindObjectOfType<CameraControlJoystick>();
            _joystick.IsInTutorial = true;
            _joystick.IsBlocked = true;

            GroundBorderManager.SetExtensionMarkerActive(false);

            InitSteps();
            StartNextStep();
        }
        
        private void LockPanelOfCategory(bool isLock)
        {
            PanelsController.LockCategotyPanel(isLock);
        }
        
        /// <summary>
        /// Инициализировать шаги
        /// </summary>
        private void InitSteps()
        {
            int number = 0;
            Steps.Steps.ForEach(step =>
            {
                // Ids join the queue position with the type, so the third template of type Wait
                // gets "2:Wait" and repeated types stay distinct in the logs.
                string stepId = number + ":" + step.Type;
                // Throws ArgumentOutOfRangeException for a type the factory does not map, which
                // aborts initialisation.
                ITutorialStep tutorialStep = TutorialStepsFactory.GetTutorialStep(step.Type, Container);
                tutorialStep.Setup(stepId,step);
                _steps.Enqueue(tutorialStep);
                number++;
            });
                       
            Debug.Log("\t Tutorial Start");
            Debug.Log("\t Steps count " + _steps.Count);
            
        }

        /// <summary>
        /// Стартовать следующий шаг
        /// </summary>
        private void StartNextStep(TutorialStepBase prevStep = null)
        {
            // Called with no argument for the first step and used as the OnCompleteStep handler
            // after that. Each completion therefore starts the next step synchronously, inside the
            // finished step's Complete call.
            if (prevStep != null)
            {
                Debug.Log("\t Complete step "+ prevStep.StepId);
                // An event is sent only for steps whose template sets a statistics value other
                // than none.
                var dataStat = prevStep.dataStat;
                //статистика
                if (dataStat != Statistics.StatisticsEventData.none)
                    Statistics.StatisticsSender.SendEvent(
                        Statistics.StatisticsEventType.Tutorial.ToString(), //1 событие туториал
                        dataStat + "", //2 благодаря какому окну
                        new string[0]    //3 действие пользователя
                    );
            }
            
            // Finishing the last step lands here and finishes the tutorial.
            if (_steps.Count == 0)
            {
                Debug.Log("Tutorial Сomplete");
                CompleteTutorial();
                return;
            }
                
            _currentStep = _steps.Dequeue();
            // Every queued step must derive from TutorialStepBase, because the completion subject
            // lives there; any other ITutorialStep throws InvalidCastException.
            var currentStep = (TutorialStepBase)_currentStep;

            Debug.Log("\t Start step "+ currentStep.StepId);
            
            // Subscribing before Start matters because steps such as UnlockElementsStep complete
            // inside Start, and the subject does not replay a notification to a later subscriber.
            currentStep.OnCompleteStep.Subscribe(StartNextStep);
            _currentStep.Start();
        }

        public void Update()
        {
            // Null before initialisation, or when the tutorial was already complete at Start.
            if (_currentStep != null)
                _currentStep.Update();
        }
    }
}
