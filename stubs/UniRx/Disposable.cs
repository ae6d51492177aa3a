// Stand-in for UniRx: Disposable helpers, CompositeDisposable and AddTo.
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;

namespace UniRx
{
    public static class Disposable
    {
        public static readonly IDisposable Empty = new Once(null);

        public static IDisposable Create(Action dispose) => new Once(dispose);

        sealed class Once : IDisposable
        {
            Action action;
            public Once(Action action) => this.action = action;
            public void Dispose() { Action a = action; action = null; a?.Invoke(); }
        }
    }

    /// <summary>Disposes its items together; once disposed, an added item is disposed at once.</summary>
    public sealed class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// A null item is ignored here, where UniRx's CompositeDisposable throws
        /// ArgumentNullException.
        /// </summary>
        public void Add(IDisposable item)
        {
            if (IsDisposed) item?.Dispose();
            else if (item != null) items.Add(item);
        }

        /// <summary>Disposes the items but stays usable.</summary>
        public void Clear()
        {
            IDisposable[] all = items.ToArray();
            items.Clear();
            foreach (IDisposable d in all) d.Dispose();
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            Clear();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes when the GameObject is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) disposable.Dispose();
            else (gameObject.GetComponent<ObservableDestroyTrigger>() ?? gameObject.AddComponent<ObservableDestroyTrigger>()).Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable =>
            disposable.AddTo(component == null ? null : component.gameObject);
    }
}
