/*
 * Tests single game parts against a started game: NPC and town lookups, the skill orb's reaction
 * to mana, the log handler swap, controller glyph lookup and the version label. Components under
 * test are built on inactive objects and get their private fields through Set before activation,
 * so their start-up code sees a complete setup. Glyph data is assembled through reflection on the
 * private nested types of ControllerGlyphs.
 */
using System;
using System.Reflection;
using Rewired;
using Rewired.Data.Mapping;
using TMPro;
using UnityEngine;
using Xunit;
using static Example.GameWorld;

public class PartsTests : GameTest
{
    [Fact]
    public void NpcIsPreparedInactiveUnderPanelSystemAndActivatedOnRequest()
    {
        Game game = StartGame();
        GameObject prepared = null;
        foreach (Transform child in game.guiSystem.panelSystem.transform)
        {
            // StartsWith rather than equality, so a suffix added to the instance name still
            // matches.
            if (child.name.StartsWith("NPC_Elder")) prepared = child.gameObject;
        }
        Assert.NotNull(prepared);
        Assert.False(prepared.activeSelf);

        // GetNPC hands back the very object that was prepared and activates it, rather than
        // creating a new one.
        Assert.Same(prepared, game.npcManager.GetNPC("NPC_Elder"));
        Assert.True(prepared.activeSelf);
    }

    [Fact]
    public void UnknownNpcLogsAnErrorAndGivesNull()
    {
        Game game = StartGame();
        Assert.Null(game.npcManager.GetNPC("NPC_Nobody"));
        // An unknown id gives null instead of throwing, and the logged error names the missing id.
        Assert.Contains(Logged(LogType.Error), e => e.Contains("NPC_Nobody"));
    }

    [Fact]
    public void TownIsReadFromTheDatabase()
    {
        Game game = StartGame();
        StaticTownData town = game.townManager.GetTown("Town_Harbour");
        Assert.Equal(("Town_Harbour", "Harbour Town"), (town.id, town.name));
    }

    [Fact]
    public void UnknownTownLogsAnErrorAndGivesNull()
    {
        Game game = StartGame();
        Assert.Null(game.townManager.GetTown("Town_Nowhere"));
        Assert.Contains(Logged(LogType.Error), e => e.Contains("Town_Nowhere"));
    }

    [Fact]
    public void SkillOrbShowsIconCostManaTintAndRing()
    {
        Game game = StartGame();
        // Built inactive so the orb does not wake before its sprite and text fields are set.
        var go = new GameObject("Orb", typeof(RectTransform));
        go.SetActive(false);
        SkillOrb3 orb = go.AddComponent<SkillOrb3>();
        SpriteRenderer icon = Child("Skill", go.transform).AddComponent<SpriteRenderer>();
        SpriteRenderer ring = Child("Ring", go.transform).AddComponent<SpriteRenderer>();
        TextMeshPro cost = Child("Cost", go.transform).AddComponent<TextMeshPro>();
        Set(orb, "skillSprite", icon);
        Set(orb, "ringSprite", ring);
        Set(orb, "costText", cost);
        go.SetActive(true);
        // One frame lets the orb's start-up run before the checks.
        Host.Frame();
        var mana = game.gameData.player.combat.currentMana;
        var grey = new Color(0.4f, 0.4f, 0.4f, 1f);

        mana.Value = 19;
        orb.SetSkill(game.skillManager.GetSkill("Skill_Flame")); // costs 20
        Assert.Equal("icon_skill_flame", icon.sprite.name);
        Assert.Equal("20", cost.text);
        Assert.Equal(grey, icon.color);
        // A mana value exactly equal to the cost is enough, and the tint changes without SetSkill
        // being called again, so the orb follows mana changes on its own.
        mana.Value = 20;
        Assert.Equal(Color.white, icon.color);
        mana.Value = 5;
        Assert.Equal(grey, icon.color);

        orb.SetSelected(true);
        Assert.True(ring.gameObject.activeSelf);
        orb.SetSelected(false);
        Assert.False(ring.gameObject.activeSelf);

        // A null skill hides the whole orb, after which selecting it leaves the ring off.
        orb.SetSkill(null);
        Assert.False(go.activeSelf);
        orb.SetSelected(true);
        Assert.False(ring.gameObject.activeSelf);

        // A destroyed orb no longer follows the mana.
        orb.SetSkill(game.skillManager.GetSkill("Skill_Flame"));
        UnityEngine.Object.Destroy(go);
        // Mana was 5 when the orb was destroyed, so the grey is the tint from before; a live orb
        // would have turned white at 20.
        mana.Value = 20;
        Assert.Equal(grey, icon.color);
    }

    [Fact]
    public void LoggerForwardsToTheHandlerItReplaced()
    {
        ILogHandler engine = Debug.logger.logHandler;
        var seen = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (message, stack, type) => seen.Add(message);
        try
        {
            // Forces the static constructor of Logger to run now, which swaps in its handler; the
            // message must still arrive once through the engine's event.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Logger).TypeHandle);
            Debug.Log("forwarded");
            Assert.Equal(new[] { "forwarded" }, seen);

            // The game's own error log opens the file that the logger holds.
            StartGame();
            Debug.LogError("logged");
            Assert.Contains("logged", System.IO.File.ReadAllText(SavePath("error.log")));
        }
        finally
        {
            // Puts the engine's handler back so later tests do not log through the swapped one.
            Debug.logger.logHandler = engine;
        }
    }

    // ControllerGlyphs: entry 0 is a pad with glyphs for elements 0 and 1, entry 1 a stick with
    // glyphs for elements 0, 1 and 5.
    static readonly Guid Pad = Guid.NewGuid(), Stick = Guid.NewGuid();
    static readonly Sprite PadA = new Sprite("pad_a"), PadB = new Sprite("pad_b");
    static readonly Sprite StickA = new Sprite("stick_a"), StickB = new Sprite("stick_b"), StickTrigger = new Sprite("stick_trigger");

    /// <summary>
    /// ControllerGlyphs keeps its entry types private, so the test reaches them by name.
    /// </summary>
    static Type Nested(string name) { return typeof(ControllerGlyphs).GetNestedType(name, BindingFlags.NonPublic); }

    static object Controller(Guid guid, params (int id, Sprite sprite)[] glyphs)
    {
        Array entries = Array.CreateInstance(Nested("GlyphEntry"), glyphs.Length);
        for (int i = 0; i < glyphs.Length; i++)
        {
            object glyph = Activator.CreateInstance(Nested("GlyphEntry"), true);
            Set(glyph, "elementIdentifierId", glyphs[i].id);
            Set(glyph, "glyph", glyphs[i].sprite);
            entries.SetValue(glyph, i);
        }
        object controller = Activator.CreateInstance(Nested("ControllerEntry"), true);
        // Only the GUID is set on the map, and it is the key that GetGlyph is queried by.
        Set(controller, "joystick", new HardwareJoystickMap { Guid = guid });
        Set(controller, "glyphs", entries);
        return controller;
    }

    static GameObject BuildGlyphs()
    {
        Array controllers = Array.CreateInstance(Nested("ControllerEntry"), 2);
        controllers.SetValue(Controller(Pad, (0, PadA), (1, PadB)), 0);
        controllers.SetValue(Controller(Stick, (0, StickA), (1, StickB), (5, StickTrigger)), 1);
        var go = new GameObject("ControllerGlyphs");
        // Kept inactive so the component wakes only when a test activates it, after the
        // controllers array is in place.
        go.SetActive(false);
        Set(go.AddComponent<ControllerGlyphs>(), "controllers", controllers);
        return go;
    }

    [Fact]
    public void GlyphIsTheConfiguredSpriteForAFullRangeOnly()
    {
        StartGame();
        GameObject glyphs = BuildGlyphs();
        // Every earlier instance was destroyed with its world, and this one has not woken.
        Assert.Null(ControllerGlyphs.GetGlyph(Stick, 5, AxisRange.Full));

        glyphs.SetActive(true);
        // Once active, the static GetGlyph answers from this instance's data.
        Assert.Same(StickTrigger, ControllerGlyphs.GetGlyph(Stick, 5, AxisRange.Full));
        Assert.Same(PadB, ControllerGlyphs.GetGlyph(Pad, 1, AxisRange.Full));
        // The positive and negative halves of an axis have no glyph, even where the full range has
        // one.
        Assert.Null(ControllerGlyphs.GetGlyph(Stick, 5, AxisRange.Positive));
        Assert.Null(ControllerGlyphs.GetGlyph(Stick, 5, AxisRange.Negative));
    }

    [Fact]
    public void UnknownElementOrJoystickFallsBackByControllerPresence()
    {
        StartGame();
        BuildGlyphs().SetActive(true);
        Guid unknown = Guid.NewGuid();

        // With no controller connected, an unknown element on a known stick gives that stick's
        // element-0 sprite, and an unknown joystick falls back to the pad entry.
        Assert.Same(StickA, ControllerGlyphs.GetGlyph(Stick, 9, AxisRange.Full));
        Assert.Same(PadB, ControllerGlyphs.GetGlyph(unknown, 1, AxisRange.Full));

        ConnectController();
        // With a controller connected the fallbacks change: both lookups now give the stick's
        // element-1 sprite.
        Assert.Same(StickB, ControllerGlyphs.GetGlyph(Stick, 9, AxisRange.Full));
        Assert.Same(StickB, ControllerGlyphs.GetGlyph(unknown, 1, AxisRange.Full));
    }

    [Fact]
    public void DevVersionShowsTheApplicationVersion()
    {
        string version = Application.version;
        Application.version = "2.3.4-test";
        try
        {
            var go = new GameObject("Version", typeof(RectTransform));
            go.SetActive(false);
            TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
            // The text component is added first, so it already exists when DevVersion wakes on
            // activation.
            go.AddComponent<DevVersion>();
            go.SetActive(true);
            Assert.Equal("2.3.4-test", text.text);
        }
        finally
        {
            // Restores the version so other tests see the original value.
            Application.version = version;
        }
    }
}
