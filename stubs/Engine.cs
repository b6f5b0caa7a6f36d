// Stand-in for the engine's player loop: not the engine, written from the callers in src/ and
// example/. It keeps the scene's objects and runs one frame a call: contacts, Start and Update,
// coroutines, due destroys, then a pending scene load. Scenes are build steps that the host
// (example/) registers under an index and a name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float scaledAt, unscaledAt;
        }

        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static (int index, AsyncOperation op)? pendingLoad;
        static int frame;

        public static int sceneIndex { get; private set; } = -1;
        public static string sceneName => scenes.TryGetValue(sceneIndex, out var s) ? s.name : "";
        public static bool quitRequested { get; internal set; }
        /// <summary>The active objects of the scene, prefabs left out.</summary>
        public static IEnumerable<GameObject> sceneObjects => objects.Where(o => o.activeInHierarchy);

        public static void Register(int index, string name, Action build)
        {
            scenes[index] = (name, build);
        }

        /// <summary>Empties the scene and the engine's state, as a new start of the player.</summary>
        public static void Reset()
        {
            Clear();
            sceneIndex = -1;
            pendingLoad = null;
            quitRequested = false;
            Time.Reset();
            Advertisement.isInitialized = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>Loads a scene at once; loads that scripts ask for wait for the end of a frame.</summary>
        public static void LoadScene(int index)
        {
            Clear();
            sceneIndex = index;
            scenes[index].build();
        }

        internal static AsyncOperation RequestLoad(int index)
        {
            var op = new AsyncOperation();
            pendingLoad = (index, op);
            return op;
        }

        internal static int SceneIndex(string name)
        {
            return scenes.First(s => s.Value.name == name).Key;
        }

        static void Clear()
        {
            foreach (var o in objects)
                o.destroyed = true;
            objects.Clear();
            routines.Clear();
            destroys.Clear();
            contacts.Clear();
        }

        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        public static void Frame(float dt)
        {
            frame++;
            Time.Advance(dt);
            Contacts();

            var behaviours = sceneObjects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in behaviours)
            {
                if (Live(b))
                    Send(b, "Update");
            }

            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.activeInHierarchy || r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.scaledAt && Time.unscaledTime >= r.unscaledAt && !Step(r))
                    routines.Remove(r);
            }

            foreach (var d in destroys.ToList())
            {
                if (Time.time >= d.Value)
                    DestroyNow(d.Key);
            }

            if (pendingLoad is (int index, AsyncOperation op))
            {
                pendingLoad = null;
                LoadScene(index);
                op.progress = 1f;
            }
        }

        static bool Live(Behaviour b)
        {
            return b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r))
                routines.Add(r);
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended or thrown.</summary>
        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            r.frame = frame;
            // Any other yielded value, such as a nested coroutine, only waits one frame here. The
            // engine, by contrast, waits for a yielded coroutine to finish.
            r.scaledAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            r.unscaledAt = r.body.Current is WaitForSecondsRealtime wr ? Time.unscaledTime + wr.seconds : 0f;
            return true;
        }

        /// <summary>Calls a message by name, private ones too; what it throws is printed and ends that call only.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void Send(GameObject go, string message, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, arg);
        }

        internal static void Destroy(GameObject go, float t)
        {
            float at = Time.time + t;
            if (!destroys.TryGetValue(go, out float due) || at < due)
                destroys[go] = at;
        }

        static void DestroyNow(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
            destroys.Remove(go);
        }

        static IEnumerable<CircleCollider2D> Colliders()
        {
            return sceneObjects.SelectMany(o => o.components).OfType<CircleCollider2D>().Where(c => c.enabled);
        }

        static Transform Root(Component c)
        {
            var t = c.transform;
            while (t.parent != null)
                t = t.parent;
            return t;
        }

        /// <summary>
        /// Overlapping circles of different bodies touch. Trigger pairs get Enter, then Stay from the
        /// next frame, then Exit; other pairs get OnCollisionEnter2D when they start touching. A pair
        /// whose collider is gone, disabled or inactive is dropped without a message.
        /// </summary>
        static void Contacts()
        {
            // No Rigidbody2D is needed here. In the engine, a pair gets contact messages only when
            // at least one of its colliders has a Rigidbody2D.
            var all = Colliders().ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    var (a, b) = all[i].id < all[j].id ? (all[i], all[j]) : (all[j], all[i]);
                    Vector3 gap = a.transform.position - b.transform.position;
                    if (Root(a) != Root(b) && gap.x * gap.x + gap.y * gap.y <= (a.radius + b.radius) * (a.radius + b.radius))
                        now.Add((a, b));
                }
            }
            var live = new HashSet<CircleCollider2D>(all);
            var entered = now.Where(p => !contacts.Contains(p)).ToList();
            var stayed = now.Where(p => contacts.Contains(p)).ToList();
            var exited = contacts.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToList();
            contacts = now;

            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    // Non-trigger pairs get only OnCollisionEnter2D. The engine also sends
                    // OnCollisionStay2D and OnCollisionExit2D, which this stub never calls.
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            foreach (var (message, pairs) in new[] { ("OnTriggerStay2D", stayed), ("OnTriggerExit2D", exited) })
            {
                foreach (var (a, b) in pairs.Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
                {
                    Send(a.gameObject, message, b);
                    Send(b.gameObject, message, a);
                }
            }
        }

        /// <summary>
        /// Returns the first matching circle in scene order. The engine's Physics2D.Raycast returns
        /// the nearest hit along the ray instead.
        /// </summary>
        internal static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector2 to = c.transform.position - (Vector3)origin;
                float along = to.x * d.x + to.y * d.y;
                float across = to.x * to.x + to.y * to.y - along * along;
                if (across > c.radius * c.radius)
                    continue;
                float half = MathF.Sqrt(c.radius * c.radius - across);
                if (along + half >= 0 && along - half <= distance)
                    return new RaycastHit2D { collider = c };
            }
            return default;
        }
    }
}
