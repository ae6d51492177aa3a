/*
 * Sets up the world map scene on activation through one-shot subscriptions on the game event
 * stream, all held in subs. On the first activation it restores any saved game and pans the world
 * camera in while UI and menus are blocked. It then waits for the player's wake animation to
 * unblock them. A second listener starts a quest for a new game at that same moment, and a RESET
 * event disposes subs, dropping any listener still pending.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.EventSystems;

public class MainWorldMap : MonoBehaviour
{
	public GameObject tileMapContainer;

	public float cameraStartZ = -6f;
	public float cameraEndZ = -3.5f;
	public float cameraPanDuration = 3f;

	private CompositeDisposable subs = new CompositeDisposable();

	// Use this for initialization
	void Start()
	{
		// Completes after the first ENTER trigger or after 0.15 seconds, whichever comes first.
		// Either way the completion handler publishes an EXIT event; ENTER values themselves are
		// ignored.
		Game.gameStream.EventsOfType<WorldMapTriggerEvent>().Where(e2 => e2.type == WorldMapTriggerEvent.EventType.ENTER).Take(1).Take(TimeSpan.FromSeconds(0.15f))
			.Subscribe(
				(e2) =>
				{
				},
				() =>
				{
					Game.gameStream.Publish(new WorldMapTriggerEvent { type = WorldMapTriggerEvent.EventType.EXIT });
				}
			)
			.AddTo(subs);

		Game.gameStream.EventsOfType<SystemEvent>().Where(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED).Take(1).Subscribe((e) =>
		{
			Game.instance.input.SetInputState(InputHandler.InputState.Worldmap);
			Game.instance.audioManager.PlayMusic(SoundEffect.OverworldMusic);
			Game.instance.audioManager.PlayAmbience(SoundEffect.OverworldAmbience);
			if (Game.instance.saveManager.IsSavedGame)
			{
				Game.instance.saveManager.ReloadSave();  // this code needs to be before the game.instance.player.TeleportTo
				Game.instance.player.TeleportTo(Game.instance.gameData.player.worldmap.position.Value);
				Game.instance.questManager.ReloadQuest();
			}
			Game.instance.gameData.system.GameStarted = true;
			// The camera follower is switched off so the tween can move the camera along Z, from
			// -6 to -3.5 over 3 seconds by default. OnComplete switches it back on.
			ProCamera2D.Instance.enabled = false;
			Game.instance.worldCamera.transform.SetLocalZ(cameraStartZ);
			Game.instance.player.SetAnimation();

			Game.instance.worldCamera.transform.DOLocalMoveZ(cameraEndZ, cameraPanDuration).OnStart(() =>
			{
				Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.MODAL_WINDOW_OPENED });
				Game.instance.gameData.system.ShowWorldUI.Value = false;
			}).OnComplete(() =>
			{
				ProCamera2D.Instance.enabled = true;
				Game.instance.player.PlayAnimation();
				Game.instance.gameData.system.CanOpenMinimap = false;
				Game.instance.gameData.system.CanOpenInventory = false;

				Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.MODAL_WINDOW_CLOSED });

				// Minimap and inventory stay locked from the end of the pan until the wake
				// animation ends.
				Game.gameStream.EventsOfType<PlayerEvent>().Where(e2 => e2.type == PlayerEvent.EventType.WAKE_ANIM_END).Take(1).Subscribe((e2) =>
				{
					Game.instance.gameData.system.ShowWorldUI.Value = true;
					Game.instance.gameData.system.CanOpenMinimap = true;
					Game.instance.gameData.system.CanOpenInventory = true;
					if (Game.instance.saveManager.IsSavedGame)
					{
						Game.instance.questManager.RestartQuest();
					}
				}).AddTo(subs);
			});

		}).AddTo(subs);

		Game.gameStream.EventsOfType<SystemEvent>().Where(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED && Game.instance.sceneManager.currentScene.type == SceneType.Overworld).Take(1).Subscribe((e) =>
		{
			if (!Game.instance.saveManager.IsSavedGame)
			{
				Game.gameStream.EventsOfType<PlayerEvent>().Where(se => se.type == PlayerEvent.EventType.WAKE_ANIM_END).Take(1).Subscribe((se) =>
				{
					// e is the activation event captured by the outer handler. A quest id it
					// carries is started; otherwise the fixed first main quest starts.
					var hasQuest = !string.IsNullOrEmpty(e.info.questId);
					if (hasQuest)
					{
						Game.instance.gameData.player.quest.currentMainQuest = Game.instance.questManager.GetQuest(e.info.questId);
						Game.instance.gameData.player.quest.currentMainQuest.Start();
					}
					else
					{
						var firstQuestId = "MainQuest_001_PC";
						Game.instance.gameData.player.quest.currentMainQuest = Game.instance.questManager.GetQuest(firstQuestId);
						Game.instance.gameData.player.quest.currentMainQuest.Start();
					}
				}).AddTo(subs);
			}
		}).AddTo(subs);

		Game.gameStream.EventsOfType<SystemEvent>().Where(e => e.type == SystemEvent.EventType.RESET).Subscribe((e) =>
		{
			// Only subs is disposed; this RESET listener itself lives as long as the component.
			subs.Dispose();
		}).AddTo(this);
	}
}
