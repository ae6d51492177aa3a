using UniRx;
using UnityEngine;

/// <summary>
/// Holds the message panel and hands it UI_NEXT while a message is shown: the next line while
/// the message has not ended, else the panel hides.
/// </summary>
public class PanelSystem : MonoBehaviour
{
	[SerializeField]
	private MessagePanel m_MessagePanel;

	private bool isMessageShown;

	public MessagePanel messagePanel
	{
		get { return m_MessagePanel; }
	}

	void Awake ()
	{
		Game.gameStream.EventsOfType<PanelSystemEvent> ()
			.Subscribe (e => isMessageShown = e.type == PanelSystemEvent.EventType.MESSAGE_SHOWN)
			.AddTo (this);

		Game.gameStream.EventsOfType<PlayerAction> ()
			.Where (a => a.type == PlayerAction.ActionType.UI_NEXT && isMessageShown)
			.Subscribe (a =>
			{
				if (!m_MessagePanel.HasEnded ())
				{
					m_MessagePanel.Next ();
				}
				else
				{
					m_MessagePanel.Hide ();
				}
			})
			.AddTo (this);
	}
}
