// Stand-in for UniRx: the operators, the Subscribe overloads and the frame timers.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new Gate<T>.Source(subscribe);

        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Create<T>(o => source.Subscribe(o));

        /// <summary>
        /// An exception from the predicate reaches whoever called OnNext here. UniRx's Where
        /// catches it and passes it to OnError.
        /// </summary>
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Create<T>(o => source.Subscribe(new Observer<T>(x => { if (predicate(x)) o.OnNext(x); }, o.OnError, o.OnCompleted)));

        public static IObservable<TResult> Cast<TSource, TResult>(this IObservable<TSource> source) =>
            Create<TResult>(o => source.Subscribe(new Observer<TSource>(x => o.OnNext((TResult)(object)x), o.OnError, o.OnCompleted)));

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Create<T>(o =>
        {
            // A negative count also completes at once here, where UniRx's Take throws
            // ArgumentOutOfRangeException.
            if (count <= 0) { o.OnCompleted(); return Disposable.Empty; }
            int left = count;
            return source.Subscribe(new Observer<T>(x => { if (left > 0) { left--; o.OnNext(x); if (left == 0) o.OnCompleted(); } },
                o.OnError, o.OnCompleted));
        });

        /// <summary>Completes once the duration of game time (Time.time) has passed since Subscribe.</summary>
        public static IObservable<T> Take<T>(this IObservable<T> source, TimeSpan duration) => Create<T>(o =>
        {
            float end = Time.time + (float)duration.TotalSeconds;
            IDisposable timer = FrameTimers.Add(() => { if (Time.time >= end - FrameTimers.Slack) o.OnCompleted(); });
            IDisposable upstream = source.Subscribe(o);
            return Disposable.Create(() => { timer.Dispose(); upstream.Dispose(); });
        });

        /// <summary>Emits the latest value once none came for the due game time; completion flushes it.</summary>
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) => Create<T>(o =>
        {
            float due = (float)dueTime.TotalSeconds - FrameTimers.Slack, last = 0;
            bool pending = false;
            T latest = default(T);
            void Flush() { if (pending) { pending = false; o.OnNext(latest); } }
            IDisposable timer = FrameTimers.Add(() => { if (Time.time - last >= due) Flush(); });
            IDisposable upstream = source.Subscribe(new Observer<T>(x => { latest = x; pending = true; last = Time.time; },
                o.OnError, () => { Flush(); o.OnCompleted(); }));
            return Disposable.Create(() => { timer.Dispose(); upstream.Dispose(); });
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(onNext, null, null);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => source.Subscribe(onNext, null, onCompleted);

        /// <summary>Without onError, an error is rethrown.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            Gate<T>.Run(new Observer<T>(onNext, onError ?? ExceptionDispatchInfo.Throw, onCompleted ?? (() => { })), source.Subscribe);

        public static IDisposable SubscribeWithState<T, S>(this IObservable<T> source, S state, Action<T, S> onNext) =>
            source.Subscribe(x => onNext(x, state));
        public static IDisposable SubscribeWithState2<T, S1, S2>(this IObservable<T> source, S1 state1, S2 state2, Action<T, S1, S2> onNext) =>
            source.Subscribe(x => onNext(x, state1, state2));
    }

    sealed class Observer<T>(Action<T> onNext, Action<Exception> onError, Action onCompleted) : IObserver<T>
    {
        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => onError(error);
        public void OnCompleted() => onCompleted();
    }

    /// <summary>Passes nothing once disposed or ended; an end first disposes what the subscribe function gave.</summary>
    sealed class Gate<T> : IObserver<T>, IDisposable
    {
        readonly IObserver<T> target;
        IDisposable upstream;
        bool stopped;

        Gate(IObserver<T> target) => this.target = target;

        public static IDisposable Run(IObserver<T> target, Func<IObserver<T>, IDisposable> subscribe)
        {
            var gate = new Gate<T>(target);
            IDisposable d = subscribe(gate);
            if (gate.stopped) d.Dispose();
            else gate.upstream = d;
            return gate;
        }

        public void OnNext(T value) { if (!stopped) target.OnNext(value); }
        public void OnError(Exception error) { if (!stopped) { Dispose(); target.OnError(error); } }
        public void OnCompleted() { if (!stopped) { Dispose(); target.OnCompleted(); } }

        public void Dispose()
        {
            stopped = true;
            IDisposable d = upstream;
            upstream = null;
            d?.Dispose();
        }

        internal sealed class Source(Func<IObserver<T>, IDisposable> subscribe) : IObservable<T>
        {
            public IDisposable Subscribe(IObserver<T> observer) => Run(observer, subscribe);
        }
    }

    /// <summary>Callbacks run on each Host.TimerTick; all are dropped when the host resets.</summary>
    static class FrameTimers
    {
        /// <summary>Allows for the rounding of summed frame times.</summary>
        public const float Slack = 1e-4f;
        static readonly List<Action> timers = new List<Action>();

        static FrameTimers()
        {
            Host.TimerTick += () => { foreach (Action t in timers.ToArray()) if (timers.Contains(t)) t(); };
            Host.Resetting += timers.Clear;
        }

        public static IDisposable Add(Action tick)
        {
            timers.Add(tick);
            return Disposable.Create(() => timers.Remove(tick));
        }
    }
}
