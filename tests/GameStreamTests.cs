/*
 * Checks how GameStream routes published events to typed and untyped subscribers, and how
 * FastAction stores, calls and removes handlers.
 */
using System.Collections.Generic;
using TMPro;
using UniRx;
using Xunit;

public class GameStreamTests
{
    [Fact]
    public void EventReachesSubscribersOfItsExactTypeAndAllEvents()
    {
        var stream = new GameStream();
        var quests = new List<QuestEvent>();
        var saves = 0;
        var all = 0;
        var any = 0;
        stream.EventsOfType<QuestEvent>().Subscribe(e => quests.Add(e));
        stream.EventsOfType<SaveEvent>().Subscribe(e => saves++);
        // Typing is exact: this subscriber gets none of the QuestEvents although they implement
        // the interface, while AllEvents sees both of them.
        stream.EventsOfType<IGameStreamEvent>().Subscribe(e => all++);
        stream.AllEvents().Subscribe(e => any++);

        stream.Publish(new QuestEvent { type = QuestEvent.EventType.QUESTLINE_COMPLETE });
        stream.Publish(new QuestEvent { type = QuestEvent.EventType.QUEST_COMPLETE });

        Assert.Equal(new[] { QuestEvent.EventType.QUESTLINE_COMPLETE, QuestEvent.EventType.QUEST_COMPLETE }, quests.ConvertAll(e => e.type));
        Assert.Equal(0, saves);
        Assert.Equal(0, all);
        Assert.Equal(2, any);
    }
}

public class FastActionTests
{
    [Fact]
    public void CallsInOrderOnceEachAndIgnoresUnknownRemoval()
    {
        var calls = new List<string>();
        var action = new FastAction<string>();
        System.Action<string> first = s => calls.Add("first " + s);
        System.Action<string> second = s => calls.Add("second " + s);
        action.Add(first);
        action.Add(second);
        // Adding the same delegate again is ignored, so "first" runs once per Call.
        action.Add(first);
        // This lambda was never added, so removing it does nothing and does not throw.
        action.Remove(s => calls.Add("never"));
        action.Call("a");
        action.Remove(first);
        action.Call("b");
        Assert.Equal(new[] { "first a", "second a", "second b" }, calls);
    }
}
