// Stand-in for Rewired (the input device library): the host sets how many joysticks are
// connected and which actions are pressed; the game reads them through ReInput.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum AxisRange { Full, Positive, Negative }

    public class Player
    {
        readonly HashSet<string> down = new HashSet<string>();

        /// <summary>True on the frame the action's button went down.</summary>
        public bool GetButtonDown(string actionName) { return down.Contains(actionName); }

        /// <summary>The host presses an action's button for one frame.</summary>
        public void Press(string actionName) { down.Add(actionName); }

        public void ReleaseAll() { down.Clear(); }
    }

    public static class ReInput
    {
        public class ControllerHelper
        {
            public int joystickCount { get; set; }
        }

        public class PlayerHelper
        {
            readonly Player player = new Player();

            public Player GetPlayer(int playerId) { return player; }
        }

        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static PlayerHelper players { get; } = new PlayerHelper();
    }
}

namespace Rewired.Data.Mapping
{
    [Serializable]
    public class HardwareJoystickMap
    {
        public Guid Guid;
    }
}
