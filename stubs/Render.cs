// Stand-in for Unity's rendering, audio and storage (Unity cannot run here): no picture or sound
// leaves the program, but materials, cameras, particles and audio sources keep their real state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader here, made on first use and reused after; Unity's Shader.Find
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) =>
            shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader.name; }
        public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
    }

    public class Renderer : Component
    {
        internal Material mat;
        public Material material { get => mat ??= new Material(Shader.Find("Standard")); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once played, a system here stays playing, as nothing ends it; in Unity a system that
        /// does not loop stops once its duration and particles run out.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        internal float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1f, playEnd = -1f, oneShotEnd = -1f;
        bool playing;

        public float volume { get => vol; set => vol = Math.Clamp(value, 0f, 1f); }

        public bool isPlaying => enabled && gameObject.activeInHierarchy
            && ((playing && (loop || Time.unscaledTime < playEnd)) || Time.unscaledTime < oneShotEnd);

        // With no clip, or on a disabled source, nothing plays.
        public void Play()
        {
            if (!enabled || clip == null) return;
            playing = true;
            playEnd = Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (enabled && oneShot != null) oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + oneShot.length);
        }

        public void Stop() { playing = false; oneShotEnd = -1f; }
        /// <summary>
        /// Pause here is the same as Stop; Unity's Pause keeps the playback position so that
        /// UnPause can resume.
        /// </summary>
        public void Pause() => Stop();
    }

    public static class PlayerPrefs
    {
        // Kept in a small file in the working folder, read at first use.
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
    }
}
