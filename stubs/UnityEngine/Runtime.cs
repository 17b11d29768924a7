// Stand-in for the Unity engine: time, keys, scenes, camera, resources, renderers, the log and the
// 2D physics members that the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        C,
        D,
        G,
        P,
        Q,
        R,
        S,
        X,
        Z
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        /// <summary>
        /// True only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !before.Contains(key);
        }
    }

    public static class Application
    {
        /// <summary>
        /// At the end of the frame the scene's objects go and the named scene is built.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.nextScene = name;
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect = 1;

        public static Camera main
        {
            get { return Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
    }

    public class Texture2D : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// The file of that name, its extension left out, under the Resources folder beside the
        /// program: an image as a Texture2D, any other file as a TextAsset; null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
            if (file == null)
            {
                return null;
            }
            if (Path.GetExtension(file) == ".png" || Path.GetExtension(file) == ".jpg")
            {
                return new Texture2D();
            }
            return new TextAsset { bytes = File.ReadAllBytes(file) };
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        Material m_material;

        /// <summary>
        /// Each renderer gets a material of its own the first time it is asked for.
        /// </summary>
        public Material material
        {
            get { return m_material ?? (m_material = new Material()); }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Rigidbody2D : Component
    {
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1;
        public Vector2 velocity;

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
        }
    }

    public class CircleCollider2D : Component
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }
}
