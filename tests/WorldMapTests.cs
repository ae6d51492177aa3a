/*
 * Drives the main world map scene from a new game and from a loaded save, and through a reset and
 * questline completion, checking the events published on the game stream and the timing of the
 * opening sequence. On a new game the scene is activated and a modal opens; the camera then pans
 * from z -6 to -3.5 over about 3 s with the camera rig off, and the player wakes. About a second
 * later the world UI, minimap and inventory unlock, the first quest starts and the game saves.
 * Record subscribes a list to one event type so that a test can inspect what was published.
 */
using System.Collections.Generic;
using System.IO;
using Com.LuisPedroFonseca.ProCamera2D;
using UniRx;
using UnityEngine;
using Xunit;
using static Example.GameWorld;

public class WorldMapTests : GameTest
{
    /// <summary>
    /// The subscription is not disposed, so the list keeps collecting every later event of that
    /// type for the rest of the test.
    /// </summary>
    static List<T> Record<T>()
    {
        var list = new List<T>();
        Game.gameStream.EventsOfType<T>().Subscribe(e => list.Add(e));
        return list;
    }

    static float CameraZ => Game.instance.worldCamera.transform.localPosition.z;
    static SystemData Sys => Game.instance.gameData.system;
    static QuestData Quests => Game.instance.gameData.player.quest;

    [Fact]
    public void NewGamePansWakesThenStartsFirstQuestAndSaves()
    {
        Game game = StartGame();
        var order = new List<string>();
        var activated = new List<SystemEvent>();
        Game.gameStream.EventsOfType<SystemEvent>().Subscribe(e => { order.Add(e.type.ToString()); activated.Add(e); });
        var info = new SystemEvent.EventInfo();
        // The progress callback records p times ten, cast to int, so a finished load at p = 1
        // appears as "progress 10", ahead of the activation and modal events.
        game.sceneManager.ChangeScene("MainWorldMap", null, p => order.Add("progress " + (int)(p * 10)), info);
        Host.Run(0.1f);

        Assert.Equal(new[] { "progress 10", "SCENE_ACTIVATED", "MODAL_WINDOW_OPENED" }, order.GetRange(order.Count - 3, 3));
        // The info object passed to ChangeScene reaches subscribers as the same instance.
        Assert.Same(info, activated.Find(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED).info);
        Assert.Equal(SceneType.Overworld, game.sceneManager.currentScene.type);
        Assert.Equal(InputHandler.InputState.Worldmap, game.input.inputState);
        Assert.Equal(SoundEffect.OverworldMusic, Sys.currentMusic.name);
        var ambience = (AudioSource)Get(game.audioManager, "ambienceSource");
        Assert.Equal(SoundEffect.OverworldAmbience, ambience.clip.name);
        Assert.True(ambience.isPlaying);
        Assert.True(Sys.GameStarted);

        // The pan has begun from -6 with the rig off and the world UI hidden.
        Assert.InRange(CameraZ, -6f, -5.8f);
        Assert.False(ProCamera2D.Instance.enabled);
        Assert.False(Sys.ShowWorldUI.Value);
        Assert.Equal(Player.SleepAnimation, game.player.currentAnimation);
        Host.Run(1.5f);
        // At 1.6 s, after 0.1 plus 1.5, the camera is past -5.8 but short of -3.6.
        Assert.InRange(CameraZ, -5.8f, -3.6f);

        // At 3 s the pan ends: rig on, modal closed, minimap and inventory locked, waking.
        Host.Run(1.5f);
        Assert.Equal(-3.5f, CameraZ, 3);
        Assert.True(ProCamera2D.Instance.enabled);
        Assert.Equal("MODAL_WINDOW_CLOSED", order[order.Count - 1]);
        Assert.False(Sys.CanOpenMinimap);
        Assert.False(Sys.CanOpenInventory);
        Assert.Equal(Player.WakeAnimation, game.player.currentAnimation);
        Assert.False(Sys.ShowWorldUI.Value);
        // At the end of the pan no quest has started and nothing is saved yet; both wait for the
        // wake.
        Assert.Null(Quests.currentMainQuest);
        Assert.False(File.Exists(SavePath()));

        // One more second, 4.1 s in all, finishes the wake: the world UI, minimap and inventory
        // unlock, the first main quest starts, and the save file records it.
        Host.Run(1f);
        Assert.True(Sys.ShowWorldUI.Value);
        Assert.True(Sys.CanOpenMinimap);
        Assert.True(Sys.CanOpenInventory);
        Assert.Equal("MainQuest_001_PC", Quests.currentMainQuest.id);
        Assert.True(Quests.currentMainQuest.isStarted);
        Assert.Equal("MainQuest_001_PC", SaveUtil.Load("save.dat").mainQuestId);
    }

    [Fact]
    public void NewGameStartsTheQuestNamedBySceneInfo()
    {
        Game game = StartGame();
        // A questId in the scene info replaces the default first quest; 4.6 s covers the whole
        // opening sequence.
        game.sceneManager.ChangeScene("MainWorldMap", null, null, new SystemEvent.EventInfo { questId = "SideQuest_001" });
        Host.Run(4.6f);

        Assert.Equal("SideQuest_001", Quests.currentMainQuest.id);
        Assert.True(Quests.currentMainQuest.isStarted);
    }

    [Fact]
    public void SavedGameTeleportsToSavedPositionAndRestartsItsQuests()
    {
        Game first = StartGame("MainWorldMap");
        Quest main = first.questManager.GetQuest("MainQuest_001_PC");
        // Quest index 2 and the position (3, 1, 0) are set before the forced save so the second
        // game can show that both were restored.
        main.SetIndex(2, -1);
        Quests.currentMainQuest = main;
        Quests.currentSideQuest = first.questManager.GetQuest("SideQuest_001");
        first.player.TeleportTo(new Vector3(3f, 1f, 0f));
        Game.gameStream.Publish(new SaveEvent { type = SaveEvent.EventType.FORCE });

        Game game = StartGame();
        // Loading the save before entering the map makes the scene take the saved-game path.
        game.saveManager.LoadSavedGame();
        ChangeScene("MainWorldMap");

        Assert.Equal(new Vector3(3f, 1f, 0f), game.player.transform.position);
        Quest quest = Quests.currentMainQuest;
        Quest side = Quests.currentSideQuest;
        Assert.Equal(("MainQuest_001_PC", 2), (quest.id, quest.index));
        Assert.Equal("SideQuest_001", side.id);
        // The restored quests stay unstarted during the opening sequence.
        Assert.False(quest.isStarted);
        Assert.False(side.isStarted);

        // After the pan and the wake animation the saved quests start again; the new-game first
        // quest is not set up.
        Host.Run(4.6f);
        Assert.True(Sys.ShowWorldUI.Value);
        Assert.Same(quest, Quests.currentMainQuest);
        Assert.Equal(2, quest.index);
        Assert.True(quest.isStarted);
        Assert.True(side.isStarted);
    }

    [Fact]
    public void ExitIsPublishedOnceWhenNoEnterComesWithinFifteenHundredthsOfASecond()
    {
        StartGame();
        List<WorldMapTriggerEvent> triggers = Record<WorldMapTriggerEvent>();
        ChangeScene("MainWorldMap"); // the scene started 0.05 s ago

        // The exit is due 0.15 s after the scene starts: at 0.13 s nothing has been published, by
        // 0.18 s one exit has, and a further second adds no second exit.
        Host.Run(0.08f);
        Assert.Empty(triggers);
        Host.Run(0.05f);
        Assert.Equal(new[] { WorldMapTriggerEvent.EventType.EXIT }, triggers.ConvertAll(e => e.type));
        Host.Run(1f);
        Assert.Single(triggers);
    }

    [Fact]
    public void ResetDropsTheSceneSubscriptions()
    {
        Game game = StartGame();
        List<WorldMapTriggerEvent> triggers = Record<WorldMapTriggerEvent>();
        ChangeScene("MainWorldMap");

        // After RESET the wake animation still plays out to idle, but none of the later steps run:
        // there is no trigger event, the UI and minimap stay locked, no quest starts and nothing
        // is saved.
        Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.RESET });
        Host.Run(4.6f);

        Assert.Equal(Player.IdleAnimation, game.player.currentAnimation); // the wake animation ended
        Assert.Empty(triggers);
        Assert.False(Sys.ShowWorldUI.Value);
        Assert.False(Sys.CanOpenMinimap);
        Assert.Null(Quests.currentMainQuest);
        Assert.False(File.Exists(SavePath()));
    }

    [Fact]
    public void EachQuestlineCompletePushesTheLeavingCutsceneOverTheWorldMap()
    {
        Game game = StartGame("MainWorldMap");
        List<SystemEvent> events = Record<SystemEvent>();

        // Each questline completion pushes the leaving cutscene, giving two activations, while the
        // world map object stays alive beneath it.
        for (int i = 0; i < 2; i++)
        {
            Game.gameStream.Publish(new QuestEvent { type = QuestEvent.EventType.QUESTLINE_COMPLETE });
            Host.Run(0.1f);
        }
        Assert.Equal(2, events.FindAll(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED).Count);
        Assert.Equal("Cutscene_LeaveFoundersIsle", game.sceneManager.currentScene.name);
        Assert.NotNull(Find<MainWorldMap>());

        // Gone with the world map: no push from the title.
        ChangeScene("Title");
        Game.gameStream.Publish(new QuestEvent { type = QuestEvent.EventType.QUESTLINE_COMPLETE });
        Host.Run(0.1f);
        Assert.Equal("Title", game.sceneManager.currentScene.name);
    }
}
