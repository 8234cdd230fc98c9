/*
 * Completes after the number of seconds given by the template's Time, using a UniRx timer. Dispose
 * cancels a pending timer, so a step disposed early never completes later.
 */
namespace DRARITEC.Cubes.UI
{
    using System;
    using UniRx;
    using UnityDI;
    using UnityEngine;

    public class WaitStep : TutorialStepBase
    {
        private float _time;
        private IDisposable _timer;

        public override void Dispose()
        {
            _timer?.Dispose();
            
            base.Dispose();
        }

        public override void Start()
        {
            _timer = Observable.Timer(TimeSpan.FromSeconds(_time)).Subscribe(_ =>
            {
                Complete();
            });
        }
        
        public override void Setup(string stepId,TutorialStepTemplate data)
        {
            base.Setup(stepId,data);
            _time = data.Time;
        }
    }
}
