// Stand-in for UniRx: trigger components for destruction and pointer events.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>Disposes its items when destroyed. Added to an inactive object (no Awake, so no
    /// OnDestroy from the engine), it checks each frame whether it was destroyed until Awake.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly CompositeDisposable items = new CompositeDisposable();
        bool awake;
        IDisposable watch;

        public void Add(IDisposable item)
        {
            items.Add(item);
            if (!awake && watch == null) watch = FrameTimers.Add(() => { if (this == null) OnDestroy(); });
        }

        protected void Awake() { awake = true; watch?.Dispose(); }
        protected void OnDestroy() { watch?.Dispose(); items.Dispose(); }
    }

    /// <summary>Forwards one kind of pointer event; completes its subscribers when destroyed.</summary>
    public abstract class ObservablePointerTrigger : MonoBehaviour
    {
        internal readonly Subject<PointerEventData> events = new Subject<PointerEventData>();
        protected void OnDestroy() => events.OnCompleted();
    }

    public class ObservablePointerEnterTrigger : ObservablePointerTrigger, IPointerEnterHandler
    { public void OnPointerEnter(PointerEventData eventData) => events.OnNext(eventData); }

    public class ObservablePointerExitTrigger : ObservablePointerTrigger, IPointerExitHandler
    { public void OnPointerExit(PointerEventData eventData) => events.OnNext(eventData); }

    public class ObservablePointerDownTrigger : ObservablePointerTrigger, IPointerDownHandler
    { public void OnPointerDown(PointerEventData eventData) => events.OnNext(eventData); }

    public class ObservablePointerUpTrigger : ObservablePointerTrigger, IPointerUpHandler
    { public void OnPointerUp(PointerEventData eventData) => events.OnNext(eventData); }

    public class ObservablePointerClickTrigger : ObservablePointerTrigger, IPointerClickHandler
    { public void OnPointerClick(PointerEventData eventData) => events.OnNext(eventData); }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this Component c) => Events<ObservablePointerEnterTrigger>(c);
        public static IObservable<PointerEventData> OnPointerExitAsObservable(this Component c) => Events<ObservablePointerExitTrigger>(c);
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component c) => Events<ObservablePointerDownTrigger>(c);
        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component c) => Events<ObservablePointerUpTrigger>(c);
        public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component c) => Events<ObservablePointerClickTrigger>(c);

        /// <summary>
        /// A null component throws a NullReferenceException here. UniRx's pointer trigger
        /// extensions return an empty observable for a null component.
        /// </summary>
        static IObservable<PointerEventData> Events<T>(Component c) where T : ObservablePointerTrigger =>
            (c.GetComponent<T>() ?? c.gameObject.AddComponent<T>()).events.AsObservable();
    }
}
