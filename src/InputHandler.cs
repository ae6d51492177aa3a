/*
 * Each frame Update first refreshes HasController from the joystick count. It then polls Rewired
 * player 0 for just the actions listed under the current state, publishing one PlayerAction per
 * action that went down that frame. SetInputState only changes which list the next Update polls.
 * If several listed actions go down together, each is published, in list order.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Rewired;

/// <summary>
/// Turns the input device's pressed actions into PlayerAction events. Only the actions of the
/// current input state are read; Rewired's action names are the ActionType names.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public enum InputState
	{
		None,
		Window,
		UI_Overlay,
		Worldmap,
	}

	public BoolReactiveProperty HasController = new BoolReactiveProperty (false);

	private InputState m_InputState = InputState.None;

	/// <summary>
	/// Update indexes this table without a check, so every InputState needs an entry. None maps to
	/// an empty list, so nothing is published in that state.
	/// </summary>
	private static readonly Dictionary<InputState, PlayerAction.ActionType[]> actions = new Dictionary<InputState, PlayerAction.ActionType[]> ()
	{
		{ InputState.None, new PlayerAction.ActionType[0] },
		{ InputState.Window, new[] { PlayerAction.ActionType.UI_LEFT, PlayerAction.ActionType.UI_RIGHT, PlayerAction.ActionType.UI_UP, PlayerAction.ActionType.UI_DOWN, PlayerAction.ActionType.UI_NEXT, PlayerAction.ActionType.UI_CLOSE } },
		{ InputState.UI_Overlay, new[] { PlayerAction.ActionType.UI_SYSTEM_UP, PlayerAction.ActionType.UI_SYSTEM_DOWN, PlayerAction.ActionType.UI_SYSTEM_ENTER, PlayerAction.ActionType.UI_SYSTEM_PAUSE, PlayerAction.ActionType.UI_CLOSE } },
		{ InputState.Worldmap, new[] { PlayerAction.ActionType.UI_SYSTEM_PAUSE, PlayerAction.ActionType.OPEN_INVENTORY, PlayerAction.ActionType.OPEN_MINIMAP } },
	};

	public InputState inputState
	{
		get { return m_InputState; }
	}

	public void SetInputState (InputState state)
	{
		m_InputState = state;
	}

	void Update ()
	{
		HasController.Value = ReInput.controllers.joystickCount > 0;

		Rewired.Player device = ReInput.players.GetPlayer (0);

		foreach (PlayerAction.ActionType action in actions [m_InputState])
		{
			// ToString gives the member's name, so UI_NEXT asks Rewired for the action named
			// "UI_NEXT".
			if (device.GetButtonDown (action.ToString ()))
			{
				Game.gameStream.Publish (new PlayerAction () { type = action });
			}
		}
	}
}
