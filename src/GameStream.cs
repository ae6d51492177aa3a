/*
 * Publish/subscribe hub for IGameStreamEvent values, built on UniRx subjects. One subject carries
 * every event, and a dictionary holds one subject per exact event type. Each per-type subject is
 * created lazily by whichever of Publish or EventsOfType asks for it first.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;

public class GameStream
{
	private Subject<IGameStreamEvent> subject;
	private Dictionary<Type, Subject<IGameStreamEvent>> subjects;

	public GameStream()
	{
		subject = new Subject<IGameStreamEvent> ();
		subjects = new Dictionary<Type, Subject<IGameStreamEvent>> ();
	}

	public IObservable<IGameStreamEvent> AllEvents ()
	{
		return subject.AsObservable ();
	}

	public IObservable<T> EventsOfType<T> ()
	{
		Subject<IGameStreamEvent> subject;

		if (!subjects.TryGetValue (typeof(T), out subject))
		{
			subject = new Subject<IGameStreamEvent> ();

			subjects.Add (typeof(T), subject);
		}

		// Events go to the subject of their exact runtime type, and to the AllEvents subject.
		return subject.AsObservable ().Cast<IGameStreamEvent, T> ();
	}

	public void Publish (IGameStreamEvent e)
	{
		Subject<IGameStreamEvent> subject;

		if (!subjects.TryGetValue (e.GetType (), out subject))
		{
			subject = new Subject<IGameStreamEvent> ();

			subjects.Add (e.GetType (), subject);
		}

		// The per-type subject fires before the all-events subject.
		subject.OnNext (e);
		this.subject.OnNext (e);
	}

	public void Dispose ()
	{
		// Only the all-events subject is completed and disposed here.
		subject.OnCompleted();
		subject.Dispose ();
	}
}
