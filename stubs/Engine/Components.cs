// Stand-in of the Unity engine's built-in components and assets. Nothing is rendered, played or
// simulated: they hold the values that the game sets, and a Rigidbody moves by its velocity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
    }

    public class AnimationState
    {
        public float speed = 1, normalizedTime;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // A name with no state gives a new state in this stub, unlike Unity, which gives
                // null.
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class Collider : Component
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// These bounds ignore the transform's rotation and scale, unlike Unity, where they are the
        /// world-space box around the rotated, scaled collider.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }
}
