// Stand-in for Unity's rendering, audio and UI types: they hold what the game sets, so that the
// host can print it. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Mesh : Object
    {
        public Color[] colors;
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetColor(string property, Color value) { properties[property] = value; }
        public void SetTexture(string property, Texture value) { properties[property] = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>Once read, the renderer's own copy of its material, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = false; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    /// <summary>Records what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot) { played.Add(shot); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
