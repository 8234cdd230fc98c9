// Stand-in for UniRx: subjects, a reactive property and timers counted on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private bool _completed;

        public void OnNext(T value)
        {
            if (_completed)
                return;
            foreach (var observer in _observers.ToArray())
                observer.OnNext(value);
        }

        public void OnCompleted()
        {
            if (_completed)
                return;
            _completed = true;
            foreach (var observer in _observers.ToArray())
                observer.OnCompleted();
            _observers.Clear();
        }

        /// <summary>
        /// This stub throws the error at the caller. UniRx instead passes it to the observers, so
        /// here no subscriber sees it and the subject stays open.
        /// </summary>
        public void OnError(Exception error) => throw error;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (_completed)
            {
                observer.OnCompleted();
                return new Disposable(null);
            }
            _observers.Add(observer);
            return new Disposable(() => _observers.Remove(observer));
        }
    }

    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly Subject<T> _changes = new Subject<T>();
        private T _value;

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                _changes.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(_value);
            return _changes.Subscribe(observer);
        }
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => new FrameTimer(() => Time.deltaTime, dueTime.TotalSeconds);

        public static IObservable<long> TimerFrame(int dueFrames) => new FrameTimer(() => 1, dueFrames);

        /// <summary>
        /// Counts on each frame after the one in which it is subscribed and emits once, then completes.
        /// </summary>
        private class FrameTimer : IObservable<long>
        {
            private readonly Func<double> _step;
            private readonly double _due;

            public FrameTimer(Func<double> step, double due)
            {
                _step = step;
                _due = due;
            }

            public IDisposable Subscribe(IObserver<long> observer)
            {
                double elapsed = 0;
                var frame = Time.frameCount;
                Action tick = null;
                tick = () =>
                {
                    if (Time.frameCount == frame)
                        return;
                    elapsed += _step();
                    if (elapsed + 1e-4 < _due)
                        return;
                    Frames.Updated -= tick;
                    observer.OnNext(0);
                    observer.OnCompleted();
                };
                Frames.Updated += tick;
                return new Disposable(() => Frames.Updated -= tick);
            }
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext = null, Action onCompleted = null) =>
            source.Subscribe(new Observer<T>(onNext, onCompleted));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            new Operator<T>(observer => source.Subscribe(value => { if (predicate(value)) observer.OnNext(value); }, observer.OnCompleted));

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) =>
            new Operator<T>(observer => source.Subscribe(observer.OnNext, () => { onCompleted(); observer.OnCompleted(); }));

        /// <summary>
        /// Disposes the subscription when that component is destroyed.
        /// </summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component)
                component.Destroyed += disposable.Dispose;
            else
                disposable.Dispose();
            return disposable;
        }

        private class Operator<T> : IObservable<T>
        {
            private readonly Func<IObserver<T>, IDisposable> _subscribe;

            public Operator(Func<IObserver<T>, IDisposable> subscribe)
            {
                _subscribe = subscribe;
            }

            public IDisposable Subscribe(IObserver<T> observer) => _subscribe(observer);
        }

        private class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;
            private readonly Action _onCompleted;

            public Observer(Action<T> onNext, Action onCompleted)
            {
                _onNext = onNext;
                _onCompleted = onCompleted;
            }

            public void OnNext(T value) => _onNext?.Invoke(value);
            public void OnCompleted() => _onCompleted?.Invoke();
            public void OnError(Exception error) => throw error;
        }
    }

    internal class Disposable : IDisposable
    {
        private Action _dispose;

        public Disposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            _dispose?.Invoke();
            _dispose = null;
        }
    }
}
