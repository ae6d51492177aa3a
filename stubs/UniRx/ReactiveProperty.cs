// Stand-in for UniRx: ReactiveProperty and its serializable typed variants.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>A value that notifies when it changes; a subscriber gets the current value at once.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        [NonSerialized] Subject<T> changed;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) => value = initialValue;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed?.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            IDisposable subscription = (changed ??= new Subject<T>()).Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    { public IntReactiveProperty() { } public IntReactiveProperty(int value) : base(value) { } }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    { public BoolReactiveProperty() { } public BoolReactiveProperty(bool value) : base(value) { } }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    { public FloatReactiveProperty() { } public FloatReactiveProperty(float value) : base(value) { } }

    [Serializable]
    public class Vector3ReactiveProperty : ReactiveProperty<Vector3>
    { public Vector3ReactiveProperty() { } public Vector3ReactiveProperty(Vector3 value) : base(value) { } }
}
