/*
 * Drives the title scene through controller, pointer and keyboard input and checks what each step
 * changes: which menu entry is highlighted in gold and scaled, which sounds play, which scene
 * loads next, the input state, and what ends up in PlayerPrefs. Each test builds the title through
 * StartTitle, sometimes after a forced save so that a Continue entry exists. The static helpers
 * are expression-bodied, so they look up the live title, settings panel and audio sources again on
 * every access and follow whatever scene is current, which is why TitleMenu can turn null once the
 * scene changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Example.GameWorld;

public class TitleTests : GameTest
{
    static Title TitleMenu => Find<Title>();
    static TMP_Text Entry(string field) => (TMP_Text)Get(TitleMenu, field);
    /// <summary>
    /// Collects the text of every TMP_Text under the object held as HGroup in child order,
    /// separators included, so the expected arrays fix both which entries appear and their order.
    /// </summary>
    static string[] MenuTexts() => ((GameObject)Get(TitleMenu, "HGroup")).GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
    static SettingsPanel Settings => Find<SettingsPanel>();
    /// <summary>
    /// Rows are indexed in child order: row 0 is the window mode, 1 the resolution, 2 the language,
    /// 3 the credits, 4 quit and 5 save and close.
    /// </summary>
    static TMP_Text Row(int i) => ((GameObject)Get(Settings, "optionsContainer")).GetComponentsInChildren<TMP_Text>()[i];
    static InputHandler.InputState InputState => Game.instance.input.inputState;
    static Color Gold => Values.typography.goldTextColor;
    static List<AudioClip> Effects => ((AudioSource)Get(Game.instance.audioManager, "effectSource")).oneShots;
    static AudioSource Music => (AudioSource)Get(Game.instance.audioManager, "musicSource");
    /// <summary>
    /// Counts how often a clip with this name was played as a one-shot, so the tests can show that
    /// a second start press adds nothing.
    /// </summary>
    static int Played(string clip) => Effects.Count(c => c.name == clip);

    void StartTitle(bool withSave = false)
    {
        StartGame();
        // The forced save writes the save file before the title loads, and that file is what makes
        // the title offer Continue.
        if (withSave) Game.gameStream.Publish(new SaveEvent { type = SaveEvent.EventType.FORCE });
        ChangeScene("Title");
    }

    static void OpenSettings()
    {
        Click(Entry("settingsText").gameObject);
        // Gives the panel a tenth of a second to open before any key is sent to it.
        Host.Run(0.1f);
    }

    [Fact]
    public void ControllerContinuesTheSavedGame()
    {
        StartTitle(withSave: true);
        Assert.True(File.Exists(SavePath()));
        Assert.Equal(new[] { "New Game", "|", "Continue", "|", "Settings" }, MenuTexts());
        Assert.Equal("title_en", ((UnityEngine.UI.Image)Get(TitleMenu, "title")).sprite.name);
        Assert.True(Music.isPlaying);
        Assert.Equal(SoundEffect.OverworldMusic, Music.clip.name);

        ConnectController();
        // Waits out the highlight scaling, which reaches 1.25 within 0.3 s.
        Host.Run(0.3f);
        TMP_Text cont = Entry("continueGameText");
        Assert.Equal(Gold, cont.color);
        Assert.Equal(new Vector3(1.25f, 1.25f, 1.25f), cont.transform.localScale);

        // With a save, selection starts on Continue, and movement stops at the ends rather than
        // wrapping: two lefts from Continue stop on New Game, three rights from there stop on
        // Settings, and one left returns to Continue.
        Press("UI_LEFT");
        Press("UI_LEFT");
        Assert.Equal(Gold, Entry("newGameText").color);
        Press("UI_RIGHT");
        Press("UI_RIGHT");
        Press("UI_RIGHT");
        Assert.Equal(Gold, Entry("settingsText").color);
        Assert.NotEqual(Gold, cont.color);
        Press("UI_LEFT");
        Assert.Equal(Gold, cont.color);

        // Confirming Continue keeps the save, stops the music and plays the start sound once, but
        // the switch to the world map comes only after time passes.
        Press("UI_NEXT");
        Assert.True(Game.instance.saveManager.IsSavedGame);
        Assert.False(Music.isPlaying);
        Assert.Equal(1, Played("sfx_start_game"));
        // A second selection is ignored once the game is starting.
        Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NEXT });
        Assert.Equal(1, Played("sfx_start_game"));
        Host.Run(0.2f);
        Assert.Equal("MainWorldMap", Game.instance.sceneManager.currentScene.name);
        Assert.Null(TitleMenu);
    }

    [Fact]
    public void PointerHighlightsAndStartsANewGame()
    {
        StartTitle();
        TMP_Text newGame = Entry("newGameText");
        TMP_Text settings = Entry("settingsText");
        // With no controller connected, one frame is enough for the title to show the pointer.
        Host.Frame();
        Assert.True(Cursor.visible);

        Hover(newGame.gameObject);
        Host.Run(0.3f);
        Assert.Equal(Gold, newGame.color);
        Assert.Equal(new Vector3(1.25f, 1.25f, 1.25f), newGame.transform.localScale);
        Assert.Equal(1, Played(SoundEffect.ButtonSelect));

        // Hovering the menu's own object after Settings clears the highlight, so neither entry
        // stays gold and New Game returns to its normal scale.
        Hover(settings.gameObject);
        Hover(TitleMenu.gameObject);
        Host.Run(0.3f);
        Assert.NotEqual(Gold, newGame.color);
        Assert.NotEqual(Gold, settings.color);
        Assert.Equal(Vector3.one, newGame.transform.localScale);

        // Gold is changed first so that the check after the click proves a new game resets it to
        // the starting value.
        Game.instance.gameData.player.currency.gold.Value = 999;
        Click(newGame.gameObject);
        Assert.Equal(Values.playerStats.startingGold, Game.instance.gameData.player.currency.gold.Value);
        Assert.False(Game.instance.saveManager.IsSavedGame);
        Assert.False(Cursor.visible);
        Assert.False(Music.isPlaying);
        Assert.Equal(1, Played("sfx_start_game"));
        // This second click is ignored, just like the second controller press in the Continue
        // test, and the intro cutscene loads after 0.2 s.
        Click(newGame.gameObject);
        Assert.Equal(1, Played("sfx_start_game"));
        Host.Run(0.2f);
        Assert.Equal("Cutscene_Intro", Game.instance.sceneManager.currentScene.name);
    }

    [Fact]
    public void WithoutSaveContinueIsLeftOutAndSettingsOpens()
    {
        StartTitle();
        // Without a save file, Continue and one of its separators are left out, and the Continue
        // text object stays in the menu but is deactivated.
        Assert.Equal(new[] { "New Game", "|", "Settings" }, MenuTexts());
        Assert.False(Entry("continueGameText").gameObject.activeSelf);

        ConnectController();
        // Without a save, selection starts on New Game, so two rights reach Settings.
        Assert.Equal(Gold, Entry("newGameText").color);
        Press("UI_RIGHT");
        Press("UI_RIGHT");
        Assert.Equal(Gold, Entry("settingsText").color);
        Press("UI_NEXT");
        Assert.True(Settings.gameObject.activeSelf);
        // Opening settings moves input into the overlay state; the pause press closes the panel
        // and returns input to the window state.
        Assert.Equal(InputHandler.InputState.UI_Overlay, InputState);

        Press("UI_SYSTEM_PAUSE");
        Assert.False(Settings.gameObject.activeSelf);
        Assert.Equal(InputHandler.InputState.Window, InputState);
    }

    [Fact]
    public void SettingsRowsToggleStepQuitAndSaveAndClose()
    {
        StartTitle();
        OpenSettings();
        // Selection starts on row 0 and up does not wrap, so the selection stays on row 0.
        Press("UI_SYSTEM_UP");
        Assert.Equal(Gold, Row(0).color);
        Assert.Equal("Fullscreen", Row(0).text);
        Press("UI_SYSTEM_ENTER");
        Assert.Equal("Windowed", Row(0).text);

        Press("UI_SYSTEM_DOWN");
        Assert.Equal(Gold, Row(1).color);
        Assert.NotEqual(Gold, Row(0).color);
        Assert.Equal("1920 x 1080", Row(1).text);
        // Each Enter on the resolution row steps to the next entry in a fixed order: 1920 x 1080,
        // then 2560 x 1440, then 1280 x 720.
        Press("UI_SYSTEM_ENTER");
        Assert.Equal("2560 x 1440", Row(1).text);
        Press("UI_SYSTEM_ENTER");
        Assert.Equal("1280 x 720", Row(1).text);

        // Three downs from row 1 reach the quit row. Quitting stores the chosen width and window
        // mode in PlayerPrefs, yet the screen stays fullscreen because the choices are not
        // applied.
        for (int i = 0; i < 3; i++) Press("UI_SYSTEM_DOWN");
        Press("UI_SYSTEM_ENTER");
        Assert.True(Application.isQuitting);
        Assert.Equal(1280, PlayerPrefs.GetInt(SystemSettings.ResolutionWidth));
        Assert.Equal(0, PlayerPrefs.GetInt(SystemSettings.WindowMode));
        Assert.True(Screen.fullScreen);

        // Four downs from row 4 stop on the last row, row 5; confirming it applies windowed 1280 x
        // 720 and closes the panel.
        for (int i = 0; i < 4; i++) Press("UI_SYSTEM_DOWN");
        Assert.Equal(Gold, Row(5).color);
        Press("UI_SYSTEM_ENTER");
        Assert.False(Screen.fullScreen);
        Assert.Equal(1280, Screen.currentResolution.width);
        Assert.Equal(720, Screen.currentResolution.height);
        Assert.False(Settings.gameObject.activeSelf);
        Assert.Equal(InputHandler.InputState.Window, InputState);
    }

    [Fact]
    public void CreditsCloseByKeyOrButton()
    {
        StartTitle();
        OpenSettings();
        GameObject credits = (GameObject)Get(Settings, "creditsPage");
        // From row 0, three downs reach the credits row; while the credits page is open, input is
        // in the window state.
        for (int i = 0; i < 3; i++) Press("UI_SYSTEM_DOWN");
        Press("UI_SYSTEM_ENTER");
        Assert.True(credits.activeSelf);
        Assert.NotNull(FindText("Design, code and art by the studio"));
        Assert.Equal(InputHandler.InputState.Window, InputState);

        Press("UI_CLOSE");
        Assert.False(credits.activeSelf);
        Assert.True(Settings.gameObject.activeSelf);
        Assert.Equal(InputHandler.InputState.UI_Overlay, InputState);

        // The selection is still on the credits row, so Enter reopens the page; the panel's close
        // button then closes only the credits page, and input stays in the overlay state.
        Press("UI_SYSTEM_ENTER");
        Assert.True(credits.activeSelf);
        Click(((IconButton)Get(Settings, "closeButton")).gameObject);
        Assert.False(credits.activeSelf);
        Assert.Equal(InputHandler.InputState.UI_Overlay, InputState);
    }

    [Fact]
    public void ChoosingALanguageUpdatesTextsAndIsKeptForNextStart()
    {
        StartTitle();
        OpenSettings();
        LanguageSelectPanel languages = Find<LanguageSelectPanel>();
        // Two downs from row 0 reach the language row; one frame has to pass before the language
        // panel reports itself active.
        Press("UI_SYSTEM_DOWN");
        Press("UI_SYSTEM_DOWN");
        Press("UI_SYSTEM_ENTER");
        Host.Frame();
        Assert.True(languages.gameObject.activeSelf);
        Assert.Equal(InputHandler.InputState.Window, InputState);
        Press("UI_CLOSE");
        Assert.False(languages.gameObject.activeSelf);
        Assert.Equal(InputHandler.InputState.UI_Overlay, InputState);

        // Reopening the panel and clicking a language closes the panel, swaps the text, font,
        // title sprite and flag to that language, and writes it to PlayerPrefs under Language.
        Press("UI_SYSTEM_ENTER");
        Click(FindText("Français").gameObject);
        Assert.False(languages.gameObject.activeSelf);
        Assert.Equal("fr", LocalizationManager.instance.currentLanguage);
        Assert.Equal("Nouvelle partie", Entry("newGameText").text);
        Assert.Equal("primary_fr", Entry("newGameText").font.name);
        Assert.Equal("title_fr", ((UnityEngine.UI.Image)Get(TitleMenu, "title")).sprite.name);
        Assert.Equal("flag_fr", ((UnityEngine.UI.Image)Get(Get(TitleMenu, "selectLanguageButton"), "countryImage")).sprite.name);
        Assert.Equal("Plein écran", Row(0).text);
        Assert.Equal("Langue", Row(2).text);
        Assert.Equal(InputHandler.InputState.UI_Overlay, InputState);
        Assert.Equal("fr", PlayerPrefs.GetString("Language"));

        // A fresh title start reads the stored language back and applies it.
        StartTitle();
        Assert.Equal("fr", LocalizationManager.instance.currentLanguage);
        Assert.Equal("Nouvelle partie", Entry("newGameText").text);
    }

    [Fact]
    public void UnsupportedLanguageWarnsAndChangesNothing()
    {
        StartTitle();
        // An unsupported code logs a warning and leaves the current language, the menu text and
        // the stored preference as they were; an unknown key yields null.
        LocalizationManager.instance.SetLanguage("de");
        Assert.Contains(Logged(LogType.Warning), w => w.Contains("de") && w.Contains("not supported"));
        Assert.Equal("en", LocalizationManager.instance.currentLanguage);
        Assert.Equal("New Game", Entry("newGameText").text);
        Assert.Equal("", PlayerPrefs.GetString("Language"));
        Assert.Null(LocalizationManager.instance.GetString("NO_SUCH_STRING"));
    }
}
