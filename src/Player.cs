using UnityEngine;

/// <summary>
/// The player on the world map: where it stands, and its sleeping and waking animations.
/// </summary>
public class Player : MonoBehaviour
{
	public const string IdleAnimation = "idle";
	public const string SleepAnimation = "sleep";
	public const string WakeAnimation = "wake";

	[SerializeField]
	private float wakeAnimationTime = 1f;

	private float wakeTimeLeft = -1f;

	public string currentAnimation { get; private set; }

	public void Initialize ()
	{
		Reset ();
	}

	public void Show ()
	{
		gameObject.SetActive (true);
	}

	public void Hide ()
	{
		gameObject.SetActive (false);
	}

	public void Reset ()
	{
		wakeTimeLeft = -1f;
		currentAnimation = IdleAnimation;
		TeleportTo (Vector3.zero);
	}

	public void TeleportTo (Vector3 position)
	{
		transform.position = position;
		Game.instance.gameData.player.worldmap.position.Value = position;
	}

	/// <summary>
	/// Puts the player in the sleeping pose.
	/// </summary>
	public void SetAnimation ()
	{
		wakeTimeLeft = -1f;
		currentAnimation = SleepAnimation;
	}

	/// <summary>
	/// Plays the wake animation; WAKE_ANIM_END is published when it ends.
	/// </summary>
	public void PlayAnimation ()
	{
		currentAnimation = WakeAnimation;
		wakeTimeLeft = wakeAnimationTime;
	}

	void Update ()
	{
		if (wakeTimeLeft < 0f)
		{
			return;
		}

		wakeTimeLeft -= Time.deltaTime;

		if (wakeTimeLeft <= 0f)
		{
			wakeTimeLeft = -1f;
			currentAnimation = IdleAnimation;
			Game.gameStream.Publish (new PlayerEvent () { type = PlayerEvent.EventType.WAKE_ANIM_END });
		}
	}
}
