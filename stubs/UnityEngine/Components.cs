// Stand-in for the engine's rendering, sound and animation components: plain holders of the values
// the scripts set. Nothing is drawn or heard; sprites, textures and clips are blank placeholders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public readonly int width;
        public readonly int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Rect and pivot are ignored and only the texture's name is taken; Unity builds the sprite
        /// from that region of the texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public class AudioClip : Object { }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>
    /// Silent: Play and Stop only change isPlaying; one-shots are noted in OneShots.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        public bool isPlaying { get; private set; }

        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            OneShots.Add(oneShot);
        }
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        /// <summary>
        /// Any name reads back here, and one never set reads as false; Unity's Animator knows only
        /// the parameters of its controller and warns about any other name.
        /// </summary>
        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    /// <summary>
    /// Keeps the particles that SetParticles hands it.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Color startColor;
            public float startSize;
            public float rotation;
        }

        private Particle[] particles = new Particle[0];

        public int particleCount { get { return particles.Length; } }

        public int GetParticles(Particle[] target)
        {
            int count = Mathf.Min(target.Length, particles.Length);
            System.Array.Copy(particles, target, count);
            return count;
        }

        public void SetParticles(Particle[] source, int size)
        {
            particles = source.Take(size).ToArray();
        }
    }
}
