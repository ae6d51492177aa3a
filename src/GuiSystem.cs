using UniRx;
using UnityEngine;

/// <summary>
/// The game's interface: the panel system, and the system menu that the pause action opens and
/// closes while the game is shown.
/// </summary>
public class GuiSystem : MonoBehaviour
{
	[SerializeField]
	private PanelSystem m_PanelSystem;

	[SerializeField]
	private GameObject systemMenu;

	private Game game;

	public PanelSystem panelSystem
	{
		get { return m_PanelSystem; }
	}

	public void Initialize (Game game)
	{
		this.game = game;
		systemMenu.SetActive (false);

		Game.gameStream.EventsOfType<PlayerAction> ()
			.Where (a => a.type == PlayerAction.ActionType.UI_SYSTEM_PAUSE && gameObject.activeInHierarchy)
			.Subscribe (a => ToggleSystemMenu ())
			.AddTo (this);
	}

	private void ToggleSystemMenu ()
	{
		SystemData system = game.gameData.system;

		system.IsSystemMenuOpened = !system.IsSystemMenuOpened;
		systemMenu.SetActive (system.IsSystemMenuOpened);

		if (system.IsSystemMenuOpened)
		{
			SystemPanel panel = systemMenu.GetComponent<SystemPanel> ();
			if (panel != null) panel.Show ();

			game.input.SetInputState (InputHandler.InputState.UI_Overlay);
			Game.gameStream.Publish (new PlayerEvent () { type = PlayerEvent.EventType.OPENED_SYSTEM_MENU });
		}
		else
		{
			game.input.SetInputState (InputHandler.InputState.Worldmap);
			Game.gameStream.Publish (new PlayerEvent () { type = PlayerEvent.EventType.CLOSED_SYSTEM_MENU });
		}
	}
}
