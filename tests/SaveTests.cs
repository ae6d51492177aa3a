/*
 * Checks the save system end to end through the running game: events published on the game stream
 * lead to a written save.dat, which is read back as JSON and compared field by field. Every write
 * makes a new salt, so Fire and the batching test detect writes by watching the salt change.
 * Progress puts a fresh game into a known, non-default state that the round trip, tamper,
 * old-version, refund and pause tests start from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SaveEvent.EventType;

public class SaveTests : GameTest
{
    static SaveObject Saved(string file = "save.dat") => JsonUtility.FromJson<SaveObject>(File.ReadAllText(SavePath(file)));
    /// <summary>
    /// Null when no file exists, so a first write still counts as a change.
    /// </summary>
    static string Salt() => File.Exists(SavePath()) ? Saved().salt : null;
    /// <summary>
    /// Clears the fields that differ on every write, so two saves of the same game state compare
    /// equal.
    /// </summary>
    static string State() { SaveObject so = Saved(); so.timestamp = so.salt = so.hash = null; return JsonUtility.ToJson(so); }
    static IGameStreamEvent Save(SaveEvent.EventType type) => new SaveEvent { type = type };

    static void Fire(params IGameStreamEvent[] events)
    {
        foreach (var e in events)
        {
            string salt = Salt();
            Game.gameStream.Publish(e);
            // 0.7 s is longer than the half-second wait before a write, so each event is written
            // before the next one is published.
            Host.Run(0.7f);
            Assert.NotEqual(salt, Salt());
        }
    }

    static void AssertNewGame(Game game)
    {
        PlayerData p = game.gameData.player;
        var v = game.staticGameData.values.playerStats;
        Assert.False(game.saveManager.IsSavedGame);
        Assert.Equal(new[] { 1, 0, v.baseHealth, v.baseMana, v.startingGold, 0, 0 }, new[] { p.progression.level.Value, p.progression.xp.Value,
            p.combat.currentHealth.Value, p.combat.currentMana.Value, p.currency.gold.Value, p.equipment.obtained.Count, p.skills.obtained.Count });
        // The three empty equipment slots hold -1, and the four skill slots are null.
        Assert.Equal(new[] { -1, -1, -1 }, p.equipment.equipped);
        Assert.Equal(new Skill[4], p.skills.equipped);
        Assert.Equal(("MainQuest_001_PC", 0, (Quest)null, Unlockables.None), (p.quest.currentMainQuest.id, p.quest.currentMainQuest.index, p.quest.currentSideQuest, p.meta.unlocks.Value));
    }

    static void Progress(Game game)
    {
        game.saveManager.Reset();
        PlayerData p = game.gameData.player;
        p.progression.level.Value = 5; p.progression.xp.Value = 40; p.currency.gold.Value = 500;
        p.combat.currentHealth.Value = 70; p.combat.currentMana.Value = 20; p.combat.currentDefence.Value = 3;
        p.worldmap.lastCheckpoint.Value = new Vector3(1, 0, 2);
        Skill flame = game.skillManager.GetSkill("Skill_Flame"); flame.level = 2;
        p.skills.obtained.Add(flame); game.skillManager.Equip(flame, 1);
        // Equipment id 7 at level 3 goes into part slot 1, as the later equipmentEquipped[1] check
        // confirms.
        p.equipment.obtained.Add(7, new Equipment(7, 3)); game.equipmentManager.Equip(7, (EquipData.PartType)1);
        game.Unlock(Unlockables.Skills);
        Quest side = p.quest.currentSideQuest = game.questManager.GetQuest("SideQuest_001");
        side.SetIndex(1, 0); side.SetIsComplete(true);
        p.quest.currentMainQuest.SetIndex(2, 1);
        var c = new CollectionData { id = "C1", timestamp = new DateTime(2020, 1, 2) };
        p.meta.chestsCollected.Add(c); p.meta.cavesCompleted.Add(c); p.meta.monumentsVisited.Add(c);
    }

    [Fact]
    public void EventsWriteTheSaveAndANewGameContinuesFromIt()
    {
        Game game = StartGame();
        // No save exists yet in this test's folder, so loading starts a new game.
        game.saveManager.LoadSavedGame();
        AssertNewGame(game);

        game.gameData.player.worldmap.position.Value = new Vector3(3, 0, 4);
        Fire(Save(FORCE));
        Assert.Equal(new Vector3(3, 0, 4), Saved().checkpoint);
        Assert.True(game.saveManager.HasSavedGame());
        // Salt and hash together make 128 lowercase hexadecimal characters.
        Assert.Matches("^[0-9a-f]{128}$", Saved().salt + Saved().hash);

        Progress(game);
        // Event-driven saves other than FORCE are written only once the game has started, as the
        // batching test shows.
        game.gameData.system.GameStarted = true;
        string before = File.ReadAllText(SavePath());
        Fire(Save(LEVELED_UP));
        // Before overwriting, the previous file is kept as save.dat.bak.
        Assert.Equal(before, File.ReadAllText(SavePath("save.dat.bak")));
        Assert.Equal((5, 500, new Vector3(1, 0, 2)), (Saved().level, Saved().gold, Saved().checkpoint));
        Fire(new SkillEvent { type = SkillEvent.EventType.UPGRADED });
        SaveObject so = Saved();
        Assert.Equal(("Skill_Flame", 2, "Skill_Flame"), (so.skillsObtained.Single().id, so.skillsObtained[0].level, so.skillsEquipped[1]));
        Fire(new EquipmentEvent { type = EquipmentEvent.EventType.Equipped });
        so = Saved();
        Assert.Equal((7, 3, 7), (so.equipmentObtained.Single().id, so.equipmentObtained[0].level, so.equipmentEquipped[1]));
        Fire(Save(CHEST_COLLECTED));
        so = Saved();
        Assert.Equal(("C1", "C1", "C1", 1), (so.chestsCollected.Single().id, so.cavesCompleted.Single().id, so.monumentsVisited.Single().id, so.unlocks));
        // Each of these events causes a write of its own.
        Fire(Save(QUEST_STARTED), Save(QUEST_ITEM_REWARDED),
            new QuestEvent { type = QuestEvent.EventType.QUEST_COMPLETE }, new PlayerEvent { type = PlayerEvent.EventType.SLEPT });

        string saved = State();
        // A second StartGame builds a new world over the same data folder, so it finds the first
        // game's save.
        game = StartGame();
        game.saveManager.LoadSavedGame();
        // Saved again: every field as the first game saved it.
        Fire(Save(FORCE));
        Assert.Equal(saved, State());
    }

    [Fact]
    public void HandEditedSaveFailsValidationAndStartsNew()
    {
        Game game = StartGame();
        Progress(game);
        Fire(Save(FORCE));
        // Changing one value without recomputing the hash is enough to make the file fail
        // validation.
        File.WriteAllText(SavePath(), File.ReadAllText(SavePath()).Replace("\"gold\": 500", "\"gold\": 99999"));

        Assert.False(game.saveManager.HasSavedGame());
        game.saveManager.LoadSavedGame();
        AssertNewGame(game);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void OldVersionLoadsPatched(int version)
    {
        Game game = StartGame();
        Progress(game);
        Fire(Save(FORCE));
        string json = File.ReadAllText(SavePath());
        // Reading into the older type drops the fields it lacks; the assignment compiles because
        // SaveObjectV2 derives from SaveObjectV1.
        SaveObjectV1 so = version == 1 ? JsonUtility.FromJson<SaveObjectV1>(json) : JsonUtility.FromJson<SaveObjectV2>(json);
        so.version = version;
        so.salt = so.hash = null;
        // The hash is recomputed with the private GetHash over the JSON with salt and hash
        // cleared, then the chosen salt is stored, so the file loads as an old version, as the
        // gold check below shows.
        so.hash = (string)typeof(SaveUtil).GetMethod("GetHash", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { JsonUtility.ToJson(so, true), "0a1b" });
        so.salt = "0a1b";
        File.WriteAllText(SavePath(), JsonUtility.ToJson(so, true));
        // Loading patches the missing side-quest sub-index to -1.
        Assert.Equal(-1, SaveUtil.Load("save.dat").sideQuestSubIndex);

        game = StartGame();
        game.saveManager.LoadSavedGame();
        PlayerData p = game.gameData.player;
        Assert.Equal(500, p.currency.gold.Value);
        // v1 had no monuments or caves; v2 keeps its own.
        Assert.Equal((version - 1, version - 1), (p.meta.monumentsVisited.Count, p.meta.cavesCompleted.Count));
        // The quest indexes survive, but both sub-indexes come back as -1, including the main
        // quest's 1 set by Progress.
        Assert.Equal((2, -1, 1, -1), (p.quest.currentMainQuest.index, p.quest.currentMainQuest.subIndex, p.quest.currentSideQuest.index, p.quest.currentSideQuest.subIndex));
    }

    [Fact]
    public void SkillsWithoutTheUnlockAreUnequippedAndRefunded()
    {
        Game game = StartGame();
        Progress(game);
        game.UndoUnlock(Unlockables.Skills);
        // Saved with the skill still obtained and equipped, but without the unlock.
        Fire(Save(FORCE));

        game = StartGame();
        game.saveManager.LoadSavedGame();
        PlayerData p = game.gameData.player;
        // Level 2 Flame: upgrade costs at levels 1 and 0, 100 + 50.
        Assert.Equal(500 + 150, p.currency.gold.Value);
        Assert.Empty(p.skills.obtained);
        Assert.Equal(new Skill[4], p.skills.equipped);
        // Reloaded, as the world map does: no second refund.
        game.saveManager.ReloadSave();
        Assert.Equal(650, p.currency.gold.Value);
    }

    [Fact]
    public void PauseWritesOnlyTheResumeFile()
    {
        Game game = StartGame();
        game.saveManager.Reset();
        Fire(Save(FORCE));
        string saved = File.ReadAllText(SavePath());
        Assert.False(game.saveManager.HasResumeFile());

        game.gameData.player.currency.gold.Value = 999;
        // Pausing writes resume.dat with the current gold, while save.dat stays byte for byte as
        // the forced save left it and gets no backup.
        foreach (bool pause in new[] { true, false, true }) Host.SendApplicationPause(pause);

        Assert.True(game.saveManager.HasResumeFile());
        Assert.Equal(999, Saved("resume.dat").gold);
        Assert.Equal(saved, File.ReadAllText(SavePath()));
        Assert.False(File.Exists(SavePath("save.dat.bak")));
    }

    [Fact]
    public void EventsWithinHalfASecondWriteOnceWithTheLatestState()
    {
        Game game = StartGame();
        game.saveManager.Reset();
        // Before GameStarted is set, a LEVELED_UP event writes nothing, even after a full second.
        Game.gameStream.Publish(Save(LEVELED_UP));
        Host.Run(1f);
        Assert.False(File.Exists(SavePath()));

        game.gameData.system.GameStarted = true;
        // Three events 0.3 s apart; a write makes a new salt.
        var salts = new HashSet<string> { Salt() };
        for (int frame = 0; frame < 120; frame++)
        {
            // Events come at frames 0, 18 and 36, and each sets gold to its frame number first.
            if (frame % 18 == 0 && frame < 54) { game.gameData.player.currency.gold.Value = frame; Game.gameStream.Publish(Save(LEVELED_UP)); }
            Host.Frame();
            salts.Add(Salt());
        }
        // The set holds the initial null and a single new salt, so exactly one write happened, and
        // it carries the gold of the last event, 36; each event within half a second pushes the
        // write back.
        Assert.Equal(2, salts.Count);
        Assert.Equal(36, Saved().gold);
    }

    [Fact]
    public void SettingsAreReadBack()
    {
        StartGame();
        Screen.SetResolution(1280, 720, false);
        var settings = new SystemSettings();
        // A new SystemSettings takes its resolution from the current screen.
        Assert.Equal((1280, 720), (settings.Resolution.width, settings.Resolution.height));

        settings.Resolution = new Resolution { width = 1600, height = 900 };
        settings.IsPowerSaving = settings.IsMusicMuted = settings.IsFacebookLiked = settings.IsTwitterRewardClaimed = settings.IsPerformanceModeOn = true;
        settings.SaveSettings();
        Assert.Equal(1 | 4096, PlayerPrefs.GetInt(SystemSettings.Flags));

        // A fresh StartGame builds new settings, which read back the stored resolution and flags.
        SystemSettings read = StartGame().settings;
        Assert.Equal((1600, 900, false, true, true, true), (read.Resolution.width, read.Resolution.height, read.IsFullScreen, read.IsPowerSaving, read.IsMusicMuted, read.IsPerformanceModeOn));
        // Each flag is independent: those never set stay false.
        Assert.Equal((true, false, false, true), (read.IsFacebookLiked, read.IsFacebookRewardClaimed, read.IsTwitterFollowed, read.IsTwitterRewardClaimed));
    }
}
