// Stand-in for the UniRx plug-in: main-thread schedulers, Observable.FromCoroutine and EveryGameObjectUpdate,
// run by a hidden dispatcher object in the Unity stand-in's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public struct Unit { }

    public interface IScheduler
    {
        DateTimeOffset Now { get; }
    }

    class MainThreadScheduler : IScheduler
    {
        static readonly DateTimeOffset start = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        public DateTimeOffset Now { get { return start.AddSeconds(Time.time); } }
    }

    class Disposable : IDisposable
    {
        readonly Action dispose;
        public Disposable(Action dispose) { this.dispose = dispose; }
        public void Dispose() { dispose(); }
    }

    class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        public readonly List<Action> updates = new List<Action>();

        public static MainThreadDispatcher I
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        void Update() { foreach (Action a in updates.ToArray()) a(); }
    }

    public static class Scheduler
    {
        public static readonly IScheduler MainThread = new MainThreadScheduler();
        /// <summary>
        /// Both schedulers are the same class reading the scaled Time.time, so in this stub
        /// MainThreadIgnoreTimeScale stops when timeScale is zero, unlike UniRx, where it waits on
        /// unscaled time.
        /// </summary>
        public static readonly IScheduler MainThreadIgnoreTimeScale = new MainThreadScheduler();

        public static IDisposable Schedule(this IScheduler scheduler, DateTimeOffset dueTime, Action action)
        {
            Action check = null;
            check = () =>
            {
                if (scheduler.Now < dueTime) return;
                MainThreadDispatcher.I.updates.Remove(check);
                action();
            };
            MainThreadDispatcher.I.updates.Add(check);
            return new Disposable(() => MainThreadDispatcher.I.updates.Remove(check));
        }

        /// Runs the action after dueTime; the action may schedule itself again through its argument.
        public static IDisposable Schedule(this IScheduler scheduler, TimeSpan dueTime, Action<Action<TimeSpan>> action)
        {
            IDisposable current = null;
            Action<TimeSpan> recurse = null;
            recurse = due => current = Schedule(scheduler, scheduler.Now + due, () => action(recurse));
            recurse(dueTime);
            return new Disposable(() => current.Dispose());
        }
    }

    class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
    }

    class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) { onNext(value); }
        /// <summary>
        /// This stub logs the error and carries on, unlike UniRx, where a Subscribe call without an
        /// onError handler rethrows the exception.
        /// </summary>
        public void OnError(Exception error) { Debug.LogException(error); }
        public void OnCompleted() { }
    }

    public static class Observable
    {
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return new AnonymousObservable<Unit>(observer =>
            {
                MainThreadDispatcher dispatcher = MainThreadDispatcher.I;
                Coroutine co = dispatcher.StartCoroutine(Run(coroutine(), observer));
                return new Disposable(() => { if (dispatcher != null) dispatcher.StopCoroutine(co); });
            });
        }

        static IEnumerator Run(IEnumerator routine, IObserver<Unit> observer)
        {
            yield return routine;
            observer.OnNext(new Unit());
            observer.OnCompleted();
        }

        public static IObservable<long> EveryGameObjectUpdate()
        {
            return new AnonymousObservable<long>(observer =>
            {
                long count = 0;
                Action tick = () => observer.OnNext(count++);
                MainThreadDispatcher.I.updates.Add(tick);
                return new Disposable(() => MainThreadDispatcher.I.updates.Remove(tick));
            });
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) { return source.Subscribe(new ActionObserver<T>(_ => { })); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return source.Subscribe(new ActionObserver<T>(onNext)); }
    }
}
