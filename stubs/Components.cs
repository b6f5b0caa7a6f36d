// Stand-in for the engine's time, physics, camera, sound, animation, application and JSON types:
// not the engine, only the members that src/ calls and example/ needs to build a scene. Nothing is
// drawn or heard; sounds and animations only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>Scaled seconds; 0 waits for the next frame.</summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Unscaled seconds.</summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The first enabled circle on the mask's layers that the ray crosses within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Engine.Raycast(origin, direction, distance, layerMask);
        }
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "Player" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 1f;

        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.sceneObjects)
                {
                    var camera = o.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>Plays no sound: a source keeps playing from Play until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool mute;
        public float time;
        public float volume = 1f;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>Runs no animation: the triggers set are kept in order, for a reader to see.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Program");

        /// <summary>A folder that exists; settable here, so that tests use a folder of their own.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            set => dataPath = value;
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            Engine.quitRequested = true;
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index);
        }
    }

    /// <summary>Public fields, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
