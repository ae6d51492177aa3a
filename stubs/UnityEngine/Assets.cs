// Stand-in for the engine's assets and plain components: camera, renderers, sprites, materials,
// text assets, audio, and Resources loading from the Resources folder beside the program.
// Nothing is drawn or heard: sprites are blank placeholders and audio sources record what plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rendering.OpaqueSortMode opaqueSortMode;
        public TransparencySortMode transparencySortMode;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A blank placeholder image with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>The clips started through PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string[] Files(string folder)
        {
            string dir = Path.Combine(Root, folder);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
        }

        static Object Make(Type type, string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file)) { name = name };
            if (type == typeof(Sprite)) return new Sprite(name);
            return null;
        }

        /// <summary>Loads the file at the path, given without its extension.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.GetDirectoryName(path) ?? "";
            string file = Files(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Make(typeof(T), file) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Files(path).Select(f => Make(typeof(T), f) as T).Where(o => o != null).ToArray();
        }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
