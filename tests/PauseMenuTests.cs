/*
 * Exercises the pause menu on desktop and mobile, along with the game-wide pause, cursor, unlock
 * and error-log behaviour. Menu tests open it through OpenMenu, which waits out the world map's
 * opening and then presses pause. They steer it with named input presses or with clicks on parts
 * taken from the menu's private fields. The static helpers read through Game.instance, so they
 * work only after StartGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UniRx;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Example.GameWorld;
using PA = PlayerAction.ActionType;
using PE = PlayerEvent.EventType;
using SE = SystemEvent.EventType;
using State = InputHandler.InputState;

public class PauseMenuTests : GameTest
{
    static SystemData Sys => Game.instance.gameData.system;
    static void Pause() => Press("UI_SYSTEM_PAUSE");
    static GameObject Menu => (GameObject)Get(Game.instance.guiSystem, "systemMenu");
    static State InputState => Game.instance.input.inputState;
    /// <summary>
    /// GetComponentsInChildren without true counts only active text components, so row indexes
    /// shift if a row is hidden.
    /// </summary>
    static TMP_Text Row(int i) => ((GameObject)Get(Menu.GetComponent<SystemPanel>(), "optionsContainer")).GetComponentsInChildren<TMP_Text>()[i];
    /// <summary>
    /// A menu field may hold a GameObject or a Component; either way its GameObject is returned.
    /// </summary>
    static GameObject Part(string name) { object o = Get(Menu.GetComponent<SystemPanelMobile>(), name); return o as GameObject ?? ((Component)o).gameObject; }
    static void Act(PA t) => Game.gameStream.Publish(new PlayerAction { type = t });
    static void Ev(PE t) => Game.gameStream.Publish(new PlayerEvent { type = t });

    // After the world map's camera pan and wake animation.
    void OpenMenu(bool mobile = false, Action ready = null)
    {
        StartGame("MainWorldMap", mobile);
        Host.Run(4.5f);
        // Runs before the pause press, so subscribers set up here see the menu opening.
        ready?.Invoke();
        Pause();
        Host.Frame();
    }

    [Fact]
    public void PauseOpensTheMenuAndReturnToTitleResets()
    {
        var events = new List<object>();
        OpenMenu(ready: () =>
        {
            Game.gameStream.EventsOfType<PlayerEvent>().Subscribe(e => events.Add(e.type));
            Game.gameStream.EventsOfType<SystemEvent>().Subscribe(e => events.Add(e.type));
        });
        Assert.True(Menu.activeSelf && Sys.IsAnimationPaused.Value);
        Assert.Contains(PE.OPENED_SYSTEM_MENU, events);
        // Opening the menu stops time, drops the frame rate to 30 and moves input to the overlay
        // state; closing it restores each of these.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(State.UI_Overlay, InputState);

        Pause();
        Assert.False(Menu.activeSelf || Sys.IsAnimationPaused.Value);
        Assert.Equal(PE.CLOSED_SYSTEM_MENU, events[^1]);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(State.Worldmap, InputState);

        Pause();
        Sys.ShowObjectiveTrackers.Value = false;
        Assert.NotNull(Game.instance.gameData.player.quest.currentMainQuest);
        // Three steps down from the first row select return to title.
        for (int i = 0; i < 3; i++) Press("UI_SYSTEM_DOWN");
        Press("UI_SYSTEM_ENTER");
        // Returning to the title clears GameStarted and the current main quest at once and
        // publishes RESET.
        Assert.False(Menu.activeSelf || Sys.GameStarted);
        Assert.Null(Game.instance.gameData.player.quest.currentMainQuest);
        Assert.Contains(SE.RESET, events);
        Host.Frame();
        // Half loaded: LateReset waits for 0.9.
        Assert.False(Sys.ShowObjectiveTrackers.Value);
        Host.Run(0.2f);
        Assert.True(Sys.ShowObjectiveTrackers.Value);
        Assert.Equal("Title", Game.instance.sceneManager.currentScene.name);
    }

    [Fact]
    public void SystemPanelRowsToggleStepApplyAndQuit()
    {
        OpenMenu();
        Press("UI_SYSTEM_ENTER");
        Assert.Equal("Windowed", Row(0).text);
        Press("UI_SYSTEM_DOWN"); Press("UI_SYSTEM_ENTER");
        Assert.Equal("2560 x 1440", Row(1).text);
        // Enter cycles the resolution choice, here from 2560 x 1440 to 1280 x 720; nothing is
        // applied yet, so the screen stays full.
        Press("UI_SYSTEM_ENTER");
        Assert.Equal("1280 x 720", Row(1).text);
        Assert.True(Screen.fullScreen);

        // The third row applies the pending choices: windowed mode, and the new width on the
        // screen and in PlayerPrefs, with the menu left open.
        Press("UI_SYSTEM_DOWN"); Press("UI_SYSTEM_ENTER");
        Assert.False(Screen.fullScreen);
        Assert.Equal(1280, Screen.currentResolution.width);
        Assert.Equal(1280, PlayerPrefs.GetInt(SystemSettings.ResolutionWidth));
        Assert.True(Menu.activeSelf);

        // The quit row is five rows below apply.
        for (int i = 0; i < 5; i++) Press("UI_SYSTEM_DOWN");
        Press("UI_SYSTEM_ENTER");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void MobileTogglesApplyAndSave()
    {
        OpenMenu(mobile: true);
        GameObject battery = Part("batterySavingGroup");
        // Power saving shows the battery group, stores 1 in PlayerPrefs and caps the target at 30
        // frames per second.
        Click(Part("powerSaver"));
        Assert.True(Game.instance.settings.IsPowerSaving && battery.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt(SystemSettings.PowerSaving));
        Assert.Equal(30, Game.TargetFPS);

        var music = (AudioSource)Get(Game.instance.audioManager, "musicSource");
        Click(Part("music"));
        Assert.True(Game.instance.settings.IsMusicMuted && music.mute);

        ScreenOverlay overlay = Game.instance.worldCamera.GetComponent<ScreenOverlay>();
        Click(Part("performanceToggle"));
        // Performance mode turns off the world camera's screen overlay effect and is stored as
        // well.
        Assert.False(overlay.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt(SystemSettings.PerformanceMode));
    }

    [Fact]
    public void MobileLinksCreditsAndClose()
    {
        OpenMenu(mobile: true);
        Click(Part("facebook")); Click(Part("twitter"));
        Assert.Equal(new[] { GardaroConstants.FacebookURL, GardaroConstants.TwitterURL }, Application.openedURLs);

        Click(Part("credits"));
        Assert.True(Part("creditsPage").activeSelf);
        Click(Part("closeCredits"));
        Assert.False(Part("creditsPage").activeSelf);

        Click(Part("close"));
        // The close button also clears the system-menu-open flag.
        Assert.False(Menu.activeSelf || Sys.IsSystemMenuOpened);
    }

    [Fact]
    public void GameCenterWarnsUntilSignedIn()
    {
        OpenMenu(mobile: true);
        GameObject warning = Part("gameCenterWarningPage");
        int shown = Social.achievementsShown;
        Click(Part("gameCenter"));
        Assert.True(warning.activeSelf);
        // Without sign-in, the warning page opens and the achievements view is not shown.
        Assert.Equal(shown, Social.achievementsShown);
        Click(Part("closeWarning"));
        Assert.False(warning.activeSelf);

        // Once the local user is authenticated, the same button skips the warning and shows
        // achievements once.
        Social.localUser.authenticated = true;
        Click(Part("gameCenter"));
        Assert.False(warning.activeSelf);
        Assert.Equal(shown + 1, Social.achievementsShown);
    }

    [Fact]
    public void WindowsAndPanelsPauseTheGame()
    {
        Game game = StartGame();
        // A modal window pauses both the game and the stored system state, and closing it clears
        // both.
        Game.gameStream.Publish(new SystemEvent { type = SE.MODAL_WINDOW_OPENED });
        Assert.True(game.IsPaused && Sys.IsPaused.Value);
        Game.gameStream.Publish(new SystemEvent { type = SE.MODAL_WINDOW_CLOSED });
        Assert.False(game.IsPaused || Sys.IsPaused.Value);

        // The inventory is opened by a player action and closed by a player event, and the
        // animation pause follows the two.
        Act(PA.OPEN_INVENTORY);
        Assert.True(Sys.IsAnimationPaused.Value);
        Ev(PE.CLOSED_INVENTORY);
        Assert.False(Sys.IsAnimationPaused.Value || game.IsPaused);

        Act(PA.OPEN_MINIMAP); Ev(PE.OPENED_MINIMAP);
        Assert.True(Sys.IsAnimationPaused.Value);
        Assert.Equal(30, Application.targetFrameRate);
        // The frame rate comes back on the close action, before the closed event clears the pause.
        Act(PA.CLOSE_MINIMAP);
        Assert.Equal(60, Application.targetFrameRate);
        Ev(PE.CLOSED_MINIMAP);
        Assert.False(Sys.IsAnimationPaused.Value || game.IsPaused);
    }

    static void FrameShowsCursor(bool shown) { Host.Frame(); Assert.Equal(shown, Cursor.visible); }

    [Fact]
    public void CursorFollowsEnableCountAndMouseWithController()
    {
        Game game = StartGame();
        // Enables and disables are counted: two enables and one disable still leave the cursor
        // shown.
        game.EnableCursor(); game.EnableCursor(); game.DisableCursor();
        FrameShowsCursor(true);
        game.DisableCursor(); game.DisableCursor();
        FrameShowsCursor(false);
        game.EnableCursor();
        FrameShowsCursor(true);

        ConnectController();
        // With a controller connected and no mouse movement, the cursor is hidden once 2.5 s have
        // passed.
        Host.Run(2.5f);
        FrameShowsCursor(false);
        Input.mousePosition = new Vector3(10, 20, 0);
        FrameShowsCursor(true);
        // Still shown 1.9 s after the mouse moved and hidden 0.2 s later, so the cursor hides
        // between those two times after the last movement.
        Host.Run(1.9f);
        FrameShowsCursor(true);
        Host.Run(0.2f);
        FrameShowsCursor(false);

        game.DisableCursor();
        // Once disabled, mouse movement no longer brings the cursor back.
        Input.mousePosition = new Vector3(30, 40, 0);
        FrameShowsCursor(false);
    }

    [Fact]
    public void UnlocksAndFeatureControls()
    {
        Game game = StartGame();
        // Unlocking twice is the same as unlocking once, and undoing twice leaves no unlocks at
        // all.
        game.Unlock(Unlockables.Skills); game.Unlock(Unlockables.Skills);
        Assert.True(game.IsUnlocked(Unlockables.Skills));
        game.UndoUnlock(Unlockables.Skills); game.UndoUnlock(Unlockables.Skills);
        Assert.False(game.IsUnlocked(Unlockables.Skills));
        Assert.Equal(Unlockables.None, game.gameData.player.meta.unlocks.Value);

        // Turning off the triggers feature also hides the meta markers, and resetting it restores
        // both.
        game.DisableFeatureControl(FeatureControls.Triggers);
        Assert.False(game.HasFeatureControlFlag(FeatureControls.Triggers) || Sys.ShowMetaMarkers.Value);
        game.ResetFeatureControl(FeatureControls.Triggers);
        Assert.True(game.HasFeatureControlFlag(FeatureControls.Triggers) && Sys.ShowMetaMarkers.Value);
    }

    [Fact]
    public void ErrorsAndExceptionsAreAppendedToErrorLog()
    {
        StartGame();
        string path = Path.Combine(Application.persistentDataPath, "error.log");
        // A missing file counts as zero lines, so start is 0 before the first write.
        Func<string[]> read = () => File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        int start = read().Length;
        Action<string> appended = message =>
        {
            string[] lines = read()[start..];
            // Each entry is a header line ending in the version and an RFC 1123 style GMT time,
            // then the message, then a stack trace that names this test.
            Assert.Matches(" v" + Regex.Escape(Application.version) + @" \w{3}, \d\d \w{3} \d{4} [\d:]{8} GMT$", lines[0]);
            Assert.Equal(message, lines[1]);
            Assert.Contains(nameof(ErrorsAndExceptionsAreAppendedToErrorLog), string.Join("\n", lines[2..]));
            // Moves start past this entry, so the next check sees only later lines.
            start = read().Length;
        };

        Debug.LogError("first failure");
        appended("first failure");
        Debug.LogWarning("only a warning"); Debug.Log("only a message");
        Assert.Equal(start, read().Length);
        try { throw new InvalidOperationException("second failure"); }
        catch (Exception e) { Debug.LogException(e); }
        appended("InvalidOperationException: second failure");

        // Logged on purpose: not a failure.
        logged.RemoveAll(l => l.message.Contains("second failure"));
    }
}
