// Stand-ins for plug-ins that draw or touch nothing here: the 2D camera rig (ProCamera2D), the
// touch input kit (TouchKit), the screen overlay image effect, and the store overlay
// (Steamworks), which records each request and opens nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D instance;

        /// <summary>The rig in the scene, or a new one when none was placed.</summary>
        public static ProCamera2D Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("ProCamera2D").AddComponent<ProCamera2D>();
                return instance;
            }
        }

        public Vector2 OverallOffset;

        void Awake() { instance = this; }
    }
}

namespace Prime31.TouchKit
{
    public class TouchKit
    {
        public static TouchKit instance { get; } = new TouchKit();

        public bool enabled = true;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay : MonoBehaviour { }
}

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
    }

    public enum EOverlayToStoreFlag
    {
        k_EOverlayToStoreFlag_AddToCartAndShow = 2,
    }

    public static class SteamFriends
    {
        /// <summary>The store pages asked for, in order.</summary>
        public static readonly List<(AppId_t app, EOverlayToStoreFlag flag)> storeRequests = new List<(AppId_t, EOverlayToStoreFlag)>();

        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) { storeRequests.Add((nAppID, eFlag)); }
    }
}
