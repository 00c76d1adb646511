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

    // No sound device: a source plays nothing.
    public sealed class AudioSource : Behaviour
    {
    }

    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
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
    }
}
