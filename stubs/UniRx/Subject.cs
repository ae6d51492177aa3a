// Stand-in for UniRx: Subject, a hot observable that its owner pushes values into.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>Each call goes to a snapshot of the observers; after the end, new ones end at once.</summary>
    public class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped, disposed;
        Exception error;

        public void OnNext(T value)
        {
            if (!stopped) foreach (IObserver<T> o in observers.ToArray()) o.OnNext(value);
        }

        public void OnError(Exception e)
        {
            if (stopped) return;
            error = e;
            foreach (IObserver<T> o in Stop()) o.OnError(e);
        }

        public void OnCompleted()
        {
            if (!stopped) foreach (IObserver<T> o in Stop()) o.OnCompleted();
        }

        IObserver<T>[] Stop()
        {
            stopped = true;
            IObserver<T>[] all = observers.ToArray();
            observers.Clear();
            return all;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) return Disposable.Empty;
            if (!stopped)
            {
                observers.Add(observer);
                return Disposable.Create(() => observers.Remove(observer));
            }
            if (error != null) observer.OnError(error);
            else observer.OnCompleted();
            return Disposable.Empty;
        }

        /// <summary>Drops the observers without a call; the subject stays silent after.</summary>
        public void Dispose()
        {
            disposed = stopped = true;
            observers.Clear();
        }
    }
}
