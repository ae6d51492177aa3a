/*
 * Drives the message panel with real mouse clicks and host time, checking its text, alignment, box
 * scale and the panel events it publishes as lines are typed, completed, advanced and hidden.
 */
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using Xunit;
using static Example.GameWorld;
using Shown = PanelSystemEvent.EventType;

public class MessagePanelTests : GameTest
{
    readonly List<Shown> events = new List<Shown>();

    MessagePanel OpenPanel()
    {
        StartGame("MainWorldMap");
        // Subscribing after the scene has loaded keeps earlier panel events out of the list.
        Game.gameStream.EventsOfType<PanelSystemEvent>().Subscribe(e => events.Add(e.type));
        return Game.instance.guiSystem.panelSystem.messagePanel;
    }

    static void MouseClick()
    {
        Input.PressMouseButton(0);
        Host.Frame();
    }

    /// <summary>
    /// Reads the panel's private box transform through Get; a scale of 1 means fully shown and 0
    /// fully hidden.
    /// </summary>
    static float BoxScale(MessagePanel panel) { return ((Transform)Get(panel, "messageBoxTransform")).localScale.x; }

    [Fact]
    public void TwoLineMessageIsTypedCompletedByClickThenNextLineThenHidden()
    {
        MessagePanel panel = OpenPanel();
        // The first line holds a backslash followed by n, which the panel turns into a real line
        // break, as the later text check shows.
        panel.SetData(new MessageBlock { lines = new[] { "Wake\\nup", "Second" } });
        Assert.Equal(TextAlignmentOptions.Left, panel.message.alignment);
        Assert.Equal(new[] { Shown.MESSAGE_SHOWN }, events);

        panel.Show();
        Host.Frame();
        MouseClick(); // before Show has finished: the line is not completed
        // After 0.4 s the box has finished growing, but typing is still under way.
        Host.Run(0.4f);
        Assert.Equal(1f, BoxScale(panel), 3);
        Assert.NotEqual("Wake\nup", panel.message.text);

        MouseClick();
        Assert.Equal("Wake\nup", panel.message.text);
        Assert.Equal(new[] { Shown.MESSAGE_SHOWN }, events);

        // A click on a completed line moves to the next one, publishing a second MESSAGE_SHOWN and
        // typing it afresh.
        MouseClick();
        Assert.Equal(new[] { Shown.MESSAGE_SHOWN, Shown.MESSAGE_SHOWN }, events);
        Assert.NotEqual("Second", panel.message.text);
        Host.Run(1.1f);
        Assert.Equal("Second", panel.message.text);
        Assert.True(panel.HasEnded());

        MouseClick();
        Assert.Equal(Shown.MESSAGE_HIDDEN, events[events.Count - 1]);
        Host.Run(0.3f);
        Assert.Equal(0f, BoxScale(panel), 3);
    }

    [Fact]
    public void FixedStringIsCentredEndedAndHiddenByAClick()
    {
        MessagePanel panel = OpenPanel();
        panel.SetString("The End");
        Assert.Equal(TextAlignmentOptions.Center, panel.message.alignment);
        Assert.Equal("The End", panel.message.text);
        Assert.True(panel.HasEnded());
        Assert.Equal(new[] { Shown.MESSAGE_SHOWN }, events);

        panel.Show();
        Host.Run(0.4f);
        Assert.Equal(1f, BoxScale(panel), 3);

        MouseClick();
        Assert.Equal(new[] { Shown.MESSAGE_SHOWN, Shown.MESSAGE_HIDDEN }, events);
    }
}
