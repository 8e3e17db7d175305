// Stand-in for the Unity engine: assets (Sprite, Texture, AudioClip, TextAsset), Resources loading from Resources/ beside the program, and SpriteRenderer, AudioSource, ParticleSystem, VideoPlayer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        internal Texture(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        // Seconds, from the WAV header.
        public float length { get; }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly EnumerationOptions ignoreCase = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        // Sprites and textures come from the folder's *.png files, audio clips from its *.wav files.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string extension = typeof(T) == typeof(AudioClip) ? "*.wav"
                : typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture) ? "*.png" : null;
            string folder = Path.Combine(Root, path);
            // Loading all assets of any type other than sprite, texture or audio clip gives an
            // empty array in this stub, unlike Unity, which loads the folder's assets of that
            // type.
            if (extension == null || !Directory.Exists(folder))
            {
                return new T[0];
            }
            string[] files = Directory.GetFiles(folder, extension, ignoreCase);
            Array.Sort(files, StringComparer.Ordinal);
            var assets = new T[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                assets[i] = (T)LoadFile(files[i], typeof(T));
            }
            return assets;
        }

        // Reads Resources/<path>.<any extension>; null when there is no such file.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path);
            string folder = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) == name)
                {
                    return LoadFile(file, systemTypeInstance);
                }
            }
            return null;
        }

        private static Object LoadFile(string file, Type type)
        {
            string key = type.Name + "|" + file;
            if (cache.TryGetValue(key, out Object asset))
            {
                return asset;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(Sprite))
            {
                asset = new Sprite(name);
            }
            else if (type == typeof(Texture))
            {
                asset = new Texture(name);
            }
            else if (type == typeof(AudioClip))
            {
                asset = new AudioClip(name, WavLength(file));
            }
            else if (type == typeof(TextAsset))
            {
                asset = new TextAsset(name, File.ReadAllText(file));
            }
            // A type other than the four above is cached and returned as null in this stub, unlike
            // Unity, which also loads prefabs and other asset types.
            cache[key] = asset;
            return asset;
        }

        // Length in seconds: the data chunk's size over the format chunk's byte rate.
        private static float WavLength(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            {
                return 0f;
            }
            int byteRate = 0;
            long dataSize = -1;
            int i = 12;
            while (i + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, i, 4);
                int size = BitConverter.ToInt32(bytes, i + 4);
                if (size < 0)
                {
                    break;
                }
                if (id == "fmt " && i + 16 <= bytes.Length)
                {
                    byteRate = BitConverter.ToInt32(bytes, i + 16);
                }
                else if (id == "data")
                {
                    dataSize = size;
                }
                i += 8 + size + (size & 1);
            }
            return byteRate > 0 && dataSize >= 0 ? (float)dataSize / byteRate : 0f;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool played;
        [NonSerialized] private bool paused;
        [NonSerialized] private double playedAt;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        // Playing from Play until the clip's length has passed in game time (for ever when looping), unless paused.
        public bool isPlaying => played && !paused && clip != null && (loop || !EngineHost.Elapsed(playedAt, clip.length));

        public void Play()
        {
            played = true;
            paused = false;
            playedAt = EngineHost.now;
        }

        public void Pause()
        {
            paused = true;
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool playing;
        [NonSerialized] private double playedAt;

        public bool playOnAwake { get; set; } = true;

        public bool loop { get; set; } = true;

        public float startSize { get; set; } = 1f;

        // Seconds one run lasts when not looping.
        public float duration { get; set; } = 1f;

        public bool isPlaying => playing && (loop || !EngineHost.Elapsed(playedAt, duration));

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.isPlaying)
                {
                    system.playing = true;
                    system.playedAt = EngineHost.now;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.playing = false;
            }
        }

        public void Clear(bool withChildren = true)
        {
            // No particles are simulated here, so there are none to remove.
        }

        internal override void OnAwake()
        {
            if (playOnAwake)
            {
                Play(false);
            }
        }

        private ParticleSystem[] Systems(bool withChildren) => withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        [NonSerialized] private bool counting;
        [NonSerialized] private double enabledAt;

        public Camera targetCamera { get; set; }

        // Seconds.
        public double length { get; set; }

        // Playing while enabled and active, until length has passed since it was awoken enabled or last enabled.
        public bool isPlaying => counting && enabled && gameObject.activeInHierarchy && !EngineHost.Elapsed(enabledAt, length);

        internal override void OnAwake()
        {
            if (enabled)
            {
                OnEnabledSet();
            }
        }

        internal override void OnEnabledSet()
        {
            counting = true;
            enabledAt = EngineHost.now;
        }
    }
}
