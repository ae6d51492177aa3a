using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using DG.Tweening;

/*
This script is used to show a message panel that the player can use to see text information.
*/
public class MessagePanel : MonoBehaviour
{
	#region PUBLIC FIELDS

	public TextMeshProUGUI message; // Text in the panel

	#endregion

	#region PRIVATE FIELDS

	[SerializeField]
	private Image panel;

	[SerializeField]
	private Image arrow;

	[SerializeField]
	private RectTransform messageBoxTransform;

	private bool isShowing;
	private Tween tween; // Shared tween object for text transitions

	private MessageBlock block;
	private int index;
	private bool ended;
    private Vector3 desiredScale = Vector3.one;

	#endregion

	#region MONOBEHAVIOUR METHODS

    // When the system needs to change size of the scroll showed the message the proper size is applied
    private void Awake() { if (Game.instance.gameData.system.IsSmallDevice) { desiredScale = new Vector3(1.25f, 1.25f, 1f); } }
    // Arrow animation in an infinite loop
    private void Start() { arrow.rectTransform.DOLocalMoveY(-15, 0.2f).SetLoops(-1, LoopType.Yoyo); }

	// Publish a "next" action when the player clicks
	void Update()
	{
		if(Input.GetMouseButtonDown (0))
		{
            PlayerAction action = new PlayerAction();
            action.type = PlayerAction.ActionType.UI_NEXT;
            Game.gameStream.Publish(action);
        }
	}
	#endregion

	#region PUBLIC METHODS

	// This method shows the message using an animation and calls the callback when it ends
	public void Show(Action onShow = null)
    {
        // Starting from zero scale makes every Show grow from nothing, even when the box was
        // already visible.
        messageBoxTransform.localScale = Vector3.zero;

        // Killing the running tween stops an unfinished Hide from shrinking the box again while it
        // grows.
        messageBoxTransform.DOKill();
        messageBoxTransform.DOScale(desiredScale, Game.instance.staticGameData.values.panelSystem.messagePanelShowTime)
        .SetEase (Ease.OutBack)
        .OnComplete (() => { if (onShow != null) { onShow (); } isShowing = true; });
    }

	// This method hides the message using an animation and calls the callback when it ends
	public void Hide(Action onHide = null)
    {
		// Cleared before the shrink starts, so clicks during the hide animation do nothing.
		isShowing = false;

        messageBoxTransform.DOKill ();
        messageBoxTransform.DOScale (Vector3.zero, Game.instance.staticGameData.values.panelSystem.messagePanelHideTime)
        .SetEase(Ease.InCubic)
        .OnComplete (() => { if (onHide != null) { onHide (); } }); // Call the proper callback when it is completed
        Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_HIDDEN });
    }

	// Set the information to be shown
	public void SetData(MessageBlock block)
    {
        // Reset variables
        this.block = block;
        this.index = 0;
        this.ended = false;
        this.SetData(block.lines[this.index]); // Set the first line of the block

        Game.gameStream.Publish(new PanelSystemEvent() { type= PanelSystemEvent.EventType.MESSAGE_SHOWN });
    }


    public void SetString(string message)
    {
        this.message.alignment = TextAlignmentOptions.Center;
        this.message.text = message;
        // A fixed string has no further lines, so it counts as ended at once.
        this.ended = true;

        Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_SHOWN });
    }


    // Set the information to show, a tween used to progressively show characters
    private void SetData(string message)
	{
        // Configure message
        this.message.alignment = TextAlignmentOptions.Left;
        // The text is cleared first so DOText types the new line from empty instead of blending
        // from the previous line.
        this.message.text = String.Empty;

        // Start the tween
        tween = this.message.DOText(message.Replace ("\\n","\n"), Game.instance.staticGameData.values.panelSystem.messagePanelDisplayTime)
                .SetEase (Ease.Linear)
				.OnComplete (()=> { ended = (index == block.lines.Length-1);});
    }

	// Shows the next line of information (in case multiline is used)
	public void Next()
	{
		// Clicks before the grow animation completes are ignored, because isShowing only becomes
		// true in Show's completion callback.
		if(!isShowing) return;

		// If the tween is still playing, finish it
		if (tween.IsPlaying () && tween.ElapsedPercentage(true) < 1f)
        {
            tween.Complete ();
        }
		else
		{
			// ended is recomputed here too, so the last line also counts as ended when its typing
			// was cut short by Complete.
			ended = (index == block.lines.Length - 1); // If we are showing the last panel show the ending arrow

			// Show the next panel
			if(!ended)
			{
				index++;
				SetData(block.lines[index]);
				Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_SHOWN });
			}
		}
    }

	// Return if the message has ended
	public bool HasEnded()
	{
		return ended;
	}

	#endregion
}
