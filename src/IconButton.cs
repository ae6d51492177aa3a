using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Raises OnButtonPress on a click. Its enabled flag shows an on/off state, so a disabled button
/// still takes clicks.
/// </summary>
public class IconButton : MonoBehaviour
{
	public event Action OnButtonPress;

	void Awake ()
	{
		this.OnPointerClickAsObservable ().Subscribe (e =>
		{
			if (OnButtonPress != null)
			{
				OnButtonPress ();
			}
		}).AddTo (this);
	}
}
