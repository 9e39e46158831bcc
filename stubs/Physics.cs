// Stand-in for the Unity engine's 2D physics, renderers and audio, so the game's scripts can run here; not the engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyType2D bodyType;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 target) => position = target;

        // Mass 1: an impulse adds to velocity, a force adds force times the step.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Engine.Step;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        /// <summary>
        /// The radius is not scaled by the transform and the circle has no offset, unlike Unity.
        /// </summary>
        public float radius = 0.5f;

        internal bool Overlaps(Vector2 point, float r)
        {
            float dx = transform.position.x - point.x, dy = transform.position.y - point.y;
            return dx * dx + dy * dy < (radius + r) * (radius + r);
        }

        internal bool Overlaps(CircleCollider2D other) => Overlaps(other.transform.position, other.radius);
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static List<CircleCollider2D> Colliders() => Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, LayerMask layerMask) =>
            Colliders().FirstOrDefault(c => (layerMask.value & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, radius));
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        // Kept so that the triggers set can be seen.
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound plays. isPlaying stays true until Stop even for a clip that isn't looping,
        /// where Unity clears it when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
