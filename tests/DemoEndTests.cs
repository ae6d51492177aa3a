/*
 * Tests the demo-end menu. The first test starts in the DemoEnd scene. It checks how the highlight
 * moves between the buy entry and the return-to-title entry through controller connection, up and
 * down presses and hover. It then checks that returning to the title publishes exactly one RESET,
 * clears GameStarted and puts the player back at the origin one frame later. The second test makes
 * a forced save and sets a test app id. It checks that buying sends one store-overlay request and
 * that the menu keeps responding in the same scene.
 */
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UniRx;
using UnityEngine;
using Xunit;
using static Example.GameWorld;

public class DemoEndTests : GameTest
{
    /// <summary>
    /// Reads the named text field of the DemoEnd in the scene, so the string must match that
    /// component's field name.
    /// </summary>
    static TMP_Text MenuEntry(string field) { return (TMP_Text)Get(Find<DemoEnd>(), field); }
    /// <summary>
    /// Gold marks the highlighted entry and Brown the other one, which is how every color assert
    /// below reads the highlight.
    /// </summary>
    static Color Gold => Values.typography.goldTextColor;
    static Color Brown => Values.typography.lightBrownTextColor;

    [Fact]
    public void DemoEndMenuMovesHighlightsAndReturnsToTitleOnce()
    {
        Game game = StartGame("DemoEnd");
        TMP_Text buy = MenuEntry("buyNowText"), back = MenuEntry("returnToTitleText");
        // No entry is highlighted before a controller connects.
        Assert.Equal((Brown, Brown), (buy.color, back.color));

        ConnectController(); // no save: the first entry
        Assert.Equal((Gold, Brown), (buy.color, back.color));
        // UI_UP on the first entry leaves it highlighted, and the second of the two UI_DOWN
        // presses below also stays on the last entry, so the highlight does not wrap.
        Press("UI_UP");
        Assert.Equal((Gold, Brown), (buy.color, back.color));
        Press("UI_DOWN");
        Press("UI_DOWN");
        Assert.Equal((Brown, Gold), (buy.color, back.color));

        Hover(buy.gameObject);
        // 0.3 s at the default 1/60 s step is about 18 frames, which lets the hover scale reach
        // 1.25 on the hovered entry.
        Host.Run(0.3f);
        Assert.Equal((Gold, Brown), (buy.color, back.color));
        Assert.Equal(1.25f, buy.transform.localScale.x, 3);
        Assert.Equal(1f, back.transform.localScale.x, 3);

        var resets = new List<SystemEvent>();
        // Collects every RESET system event so that the test can count the resets after the click
        // and again after later frames.
        Game.gameStream.EventsOfType<SystemEvent>().Where(e => e.type == SystemEvent.EventType.RESET).Subscribe(e => resets.Add(e));
        Vector3 away = new Vector3(4f, 0f, 0f);
        game.player.TeleportTo(away);
        game.gameData.system.GameStarted = true;

        Click(back.gameObject); // press and release on Return to Title
        Press("UI_NEXT");       // a second selection starts nothing
        Assert.Single(resets);
        Assert.False(game.gameData.system.GameStarted);
        Assert.Equal(away, game.player.transform.position); // LateReset waits for progress 0.9

        // One frame completes the change to Title and the delayed player reset.
        Host.Frame();
        Assert.Equal("Title", game.sceneManager.currentScene.name);
        Assert.NotNull(Find<Title>());
        Assert.Null(Find<DemoEnd>());
        Assert.Equal(Vector3.zero, game.player.transform.position);

        game.player.TeleportTo(away);
        // Half a second later the player has not been moved back and no second RESET has arrived.
        Host.Run(0.5f);
        Assert.Equal(away, game.player.transform.position);
        Assert.Single(resets);
    }

    [Fact]
    public void BuyNowOpensTheStoreOverlayAndTheMenuKeepsWorking()
    {
        uint appId = GardaroConstants.SteamAppId;
        // A known id makes the store request comparable, and the finally block restores the real
        // one for other tests.
        GardaroConstants.SteamAppId = 480;
        try
        {
            StartGame();
            // Published before the scene change, so DemoEnd opens with a save present.
            Game.gameStream.Publish(new SaveEvent { type = SaveEvent.EventType.FORCE });
            ChangeScene("DemoEnd");
            // Drops earlier requests so that the assert sees only this test's request.
            SteamFriends.storeRequests.Clear();
            TMP_Text buy = MenuEntry("buyNowText"), back = MenuEntry("returnToTitleText");

            ConnectController(); // a save exists: the second entry
            Assert.Equal((Brown, Gold), (buy.color, back.color));
            Press("UI_UP");
            Press("UI_NEXT");
            Assert.Equal(new[] { (new AppId_t(480), EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow) }, SteamFriends.storeRequests);

            // After the store request, input still moves the highlight and the scene stays
            // DemoEnd.
            Press("UI_DOWN");
            Assert.Equal((Brown, Gold), (buy.color, back.color));
            Assert.Equal("DemoEnd", Game.instance.sceneManager.currentScene.name);
        }
        finally
        {
            GardaroConstants.SteamAppId = appId;
        }
    }
}
