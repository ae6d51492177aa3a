/*
 * Looks up a sprite for a joystick element from entries set in the inspector. The static GetGlyph
 * picks the first controller entry whose hardware map Guid matches, and that entry then scans its
 * glyphs for the element id. Calls made before Awake sets Instance return null.
 */
using UnityEngine;
using System;
using Rewired;
using Rewired.Data.Mapping;

public class ControllerGlyphs : MonoBehaviour {

    [SerializeField] ControllerEntry[] controllers;

    /// <summary>
    /// Set in Awake. If several components exist, the last one to wake wins.
    /// </summary>
    static ControllerGlyphs Instance;

    [Serializable]
    class ControllerEntry {
        public string name;
        public HardwareJoystickMap joystick;
        public GlyphEntry[] glyphs;

        public Sprite GetGlyph(int elementIdentifierId, AxisRange axisRange) {
            if (glyphs == null) { 
                return null;
            }

            for (int i = 0; i < glyphs.Length; i++) {
                if (glyphs[i] == null) {
                    continue;
                }

                if (glyphs[i].elementIdentifierId != elementIdentifierId) {
                    continue;
                }

                return glyphs[i].GetGlyph(axisRange);
            }

            // If no glyph matches the element id, it falls back to glyph index 1 when a controller
            // is connected, or index 0 otherwise.
            bool hasController = Game.instance.input.HasController.Value;
            return glyphs[hasController ? 1 : 0].GetGlyph(axisRange);
        }
    }

    [Serializable]
    class GlyphEntry {
        public int elementIdentifierId;
        public Sprite glyph;

        public Sprite GetGlyph(AxisRange axisRange) {
            // Only a full-range axis maps to a sprite. Positive or negative half-axis queries get
            // null.
            if (axisRange == AxisRange.Full) {
                return glyph;
            }

            return null;
        }
    }

    static public Sprite GetGlyph(Guid joystickGuid, int elementIdentifierId, AxisRange axisRange) {
        if (Instance == null) {
            return null;
        }

        if (Instance.controllers == null) { 
            return null;
        }

        for(int i=0; i<Instance.controllers.Length; i++) { 
            if (Instance.controllers[i] == null) { 
                continue;
            }

            if (Instance.controllers[i].joystick == null) { 
                continue;
            }

            if (Instance.controllers[i].joystick.Guid != joystickGuid) { 
                continue;
            }

            return Instance.controllers[i].GetGlyph(elementIdentifierId, axisRange);
        }

        // Example: when no Guid matches and a controller is connected, controllers[1] answers the
        // query.
        bool hasController = Game.instance.input.HasController.Value;
        return Instance.controllers[hasController ? 1 : 0].GetGlyph(elementIdentifierId, axisRange);
    }

    void Awake() {
        Instance = this;
    }
}
