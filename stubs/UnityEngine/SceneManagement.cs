// Stand-in for the engine's scene loading. The host registers what each scene holds (a method
// that builds its objects); an unregistered name loads an empty scene. An asynchronous load
// reports half its progress on the frame it is asked for and is done on the next one.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single) Host.UnloadScenes();
            string previous = Host.loadingScene;
            Host.loadingScene = sceneName;
            try
            {
                Action build;
                if (builders.TryGetValue(sceneName, out build)) build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Host.loadingScene = previous;
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void Tick()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.op.progress < 0.5f)
                {
                    load.op.progress = 0.5f;
                    continue;
                }
                pending.Remove(load);
                LoadScene(load.name, load.mode);
                load.op.progress = 1f;
                load.op.isDone = true;
            }
        }

        internal static void Reset()
        {
            pending.Clear();
        }
    }
}
