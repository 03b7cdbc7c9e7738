// Stand-in for Unity's non-UI components src/ touches: Animator (parameters only), AudioSource/AudioListener (play state, volume), MeshRenderer, TextMesh, Canvas.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public bool logWarnings { get; set; } = true;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>Host: whether SetBool was ever called with this name.</summary>
        public bool IsParameterSet(string name) => bools.ContainsKey(name);
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Mute;
        public bool loop;
        bool playing, paused;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool isPlaying => playing && !paused;
        public void Play() { playing = m_Clip != null; paused = false; }
        /// <summary>
        /// The delay is ignored and playback starts at once, while Unity starts the clip after that
        /// many seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        /// <summary>
        /// Both PlayOneShot overloads are empty here, while Unity plays the clip once on this
        /// source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        // Unity gives the renderer its own copy on first access.
        public Material material
        {
            get { if (!instanced) { m_Material = m_Material != null ? new Material(m_Material) : new Material(); instanced = true; } return m_Material; }
            set { m_Material = value; instanced = true; }
        }
        bool instanced;
    }
    public class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public sealed class Canvas : Behaviour { }
}
