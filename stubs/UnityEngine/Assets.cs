// Stand-in for the Unity engine: assets and components that need a device or a renderer (sound, fonts,
// textures, particles) are blank placeholders; a TextAsset holds the text the host loads.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }

        // Every placeholder clip is short.
        public float length { get { return 0.5f; } }
    }

    // No sound device: playing only marks the source busy for the clip's length.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        double playingUntil = double.MinValue;

        public void Play()
        {
            if (clip != null) playingUntil = loop ? double.MaxValue : Time.timeValue + clip.length / Mathf.Max(pitch, 0.01f);
        }
    }

    public sealed class Font : Object
    {
        public Font() { }

        public Font(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public sealed class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text) { content = text; }

        public string text { get { return content; } }

        public override string ToString() { return content; }
    }
}
