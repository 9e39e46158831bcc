// Stand-in for the Unity engine's player loop, the host side that runs the frames, so the game's scripts can run here; not the engine.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        const float Gravity = 9.81f;
        const BindingFlags Messages = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static double time;
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // Runs frames of Step seconds until that much time has passed.
        public static void Run(float seconds)
        {
            for (int frames = (int)System.Math.Round(seconds / Step); frames > 0; frames--)
            {
                Frame();
            }
        }

        // Clears the world, for tests.
        public static void Clear()
        {
            DestroyAll();
            invokes.Clear();
            destroying.Clear();
            time = 0;
            // Twice, so no press is left down or pending.
            Input.NextFrame();
            Input.NextFrame();
            SceneManager.active = "";
            SceneManager.pending = null;
            Application.quitRequested = false;
        }

        internal static void DestroyAll()
        {
            foreach (GameObject g in Object.world)
            {
                g.destroyed = true;
            }
            Object.world.Clear();
            contacts.Clear();
        }

        static void Frame()
        {
            SceneManager.LoadPending();
            Input.NextFrame();
            // One made or activated during a frame starts in the next.
            foreach (MonoBehaviour b in Behaviours(false))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Each frame runs exactly one FixedUpdate and one physics step of Step seconds. Unity
            // runs fixed steps on their own clock, so a Unity frame may have none or several.
            Send("FixedUpdate");
            Simulate();
            Send("Update");
            foreach (var invoke in invokes.Where(i => i.due <= time + 0.0001).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target)
                {
                    Call(invoke.target, invoke.method);
                }
            }
            Send("LateUpdate");
            foreach (GameObject g in destroying.SelectMany(g => g.Tree()).ToList())
            {
                g.destroyed = true;
                Object.world.Remove(g);
            }
            destroying.Clear();
            time += Step;
        }

        static List<MonoBehaviour> Behaviours(bool started) =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.started == started).ToList();

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours(true).Where(b => b.Live))
            {
                Call(b, message);
            }
        }

        // Messages are found by name, private methods included.
        static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, Messages)?.Invoke(target, args);

        // The ground: a solid collider of an object with no Rigidbody2D.
        static bool Grounded(Rigidbody2D body, List<CircleCollider2D> colliders)
        {
            CircleCollider2D own = body.GetComponent<CircleCollider2D>();
            return own != null && colliders.Any(c => c != own && !c.isTrigger && c.GetComponent<Rigidbody2D>() == null && c.Overlaps(own));
        }

        static void Simulate()
        {
            List<CircleCollider2D> colliders = Physics2D.Colliders();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.bodyType == RigidbodyType2D.Dynamic))
            {
                if (!Grounded(body, colliders))
                {
                    // Gravity scale, mass and drag are ignored here, unlike in Unity.
                    body.velocity.y -= Gravity * Step;
                }
                body.position += body.velocity * Step;
                if (Grounded(body, colliders))
                {
                    body.velocity = new Vector2(0, 0);
                }
            }
            var touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (colliders[i].Overlaps(colliders[j]))
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var (a, b) in touching.Except(contacts))
            {
                Contact(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            }
            // Only trigger pairs get an exit message. OnCollisionExit2D, which Unity sends when
            // solid colliders part, is never sent here.
            foreach (var (a, b) in contacts.Except(touching).Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
            {
                Contact(a, b, "OnTriggerExit2D");
            }
            contacts = touching;
        }

        // Both objects' behaviours get the message with the other's collider.
        static void Contact(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                // Collision2D carries only the other collider. Unity's also gives contact points
                // and relative velocity.
                object arg = message == "OnCollisionEnter2D" ? new Collision2D { collider = other } : other;
                if (self.gameObject.activeInHierarchy)
                {
                    foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        Call(behaviour, message, arg);
                    }
                }
            }
        }
    }
}
