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
        float angularVelocity;
        Vector2 force;
        float torque;

        /// <summary>
        /// Adds the force and its turning moment about the body's position, for the next step.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            Vector2 arm = position - (Vector2)transform.position;
            this.force = this.force + force;
            torque += arm.x * force.y - arm.y * force.x;
        }

        /// <summary>
        /// Mass 1 and the inertia of the circle collider; drag damps as v = v / (1 + dt * drag).
        /// </summary>
        internal void Step(float dt)
        {
            float radius = GetComponent<CircleCollider2D>().radius;
            velocity = (velocity + (force + new Vector2(0, -9.81f * gravityScale)) * dt) * (1 / (1 + dt * drag));
            angularVelocity = (angularVelocity + torque / (radius * radius / 2) * Mathf.Rad2Deg * dt) / (1 + dt * angularDrag);
            transform.position = transform.position + (Vector3)(velocity * dt);
            transform.eulerAngles = transform.eulerAngles + new Vector3(0, 0, angularVelocity * dt);
            force = new Vector2();
            torque = 0;
        }
    }

    /// <summary>
    /// One physics step: bodies move, then circles meet circles and turned boxes; a body is moved
    /// out of an overlap and its velocity along the normal is reflected off an object without a
    /// body or swapped with the other body's. OnCollisionEnter2D is sent when a touch begins.
    /// </summary>
    static class Physics2D
    {
        const float contactOffset = 0.01f;
        static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

        internal static void Step(List<GameObject> live, float dt)
        {
            live.Select(o => o.GetComponent<Rigidbody2D>()).Where(body => body).ToList().ForEach(body => body.Step(dt));
            List<Component> colliders = live.SelectMany(o => o.components).Where(c => c is CircleCollider2D || c is BoxCollider2D).ToList();
            HashSet<(Component, Component)> now = new HashSet<(Component, Component)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D circle = (colliders[i] as CircleCollider2D) ?? (colliders[j] as CircleCollider2D);
                    Component other = circle == colliders[i] ? colliders[j] : colliders[i];
                    Rigidbody2D circleBody = circle ? circle.GetComponent<Rigidbody2D>() : null;
                    Rigidbody2D otherBody = circle ? other.GetComponent<Rigidbody2D>() : null;
                    if (!circleBody && !otherBody || circle.gameObject == other.gameObject)
                    {
                        continue;
                    }
                    // The normal points from the other collider towards the circle.
                    Vector2 normal;
                    float depth = Overlap(circle, other, out normal);
                    if (depth <= -contactOffset)
                    {
                        continue;
                    }
                    now.Add((circle, other));
                    if (depth > 0)
                    {
                        Resolve(circleBody, otherBody, normal, depth);
                    }
                    if (!touching.Contains((circle, other)))
                    {
                        circle.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                        other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = circle.gameObject });
                    }
                }
            }
            touching = now;
        }

        static float Overlap(CircleCollider2D circle, Component other, out Vector2 normal)
        {
            Vector2 offset = circle.transform.position - other.transform.position;
            BoxCollider2D box = other as BoxCollider2D;
            if (box == null)
            {
                float distance = offset.magnitude;
                normal = distance > 0 ? offset * (1 / distance) : new Vector2(0, 1);
                return circle.radius + ((CircleCollider2D)other).radius - distance;
            }
            // In the box's own axes, the circle's centre and the nearest point of the box to it.
            Vector2 up = box.transform.up;
            Vector2 right = new Vector2(up.y, -up.x);
            Vector2 local = new Vector2(Dot(offset, right), Dot(offset, up));
            Vector2 half = box.size * 0.5f;
            Vector2 outside = local - new Vector2(Math.Clamp(local.x, -half.x, half.x), Math.Clamp(local.y, -half.y, half.y));
            float gap = outside.magnitude;
            if (gap == 0)
            {
                // The centre is inside the box: out along the box's up axis.
                float side = local.y < 0 ? -1 : 1;
                normal = up * side;
                return circle.radius + half.y - local.y * side;
            }
            normal = (right * outside.x + up * outside.y) * (1 / gap);
            return circle.radius - gap;
        }

        static void Resolve(Rigidbody2D body, Rigidbody2D otherBody, Vector2 normal, float depth)
        {
            if (!body)
            {
                Resolve(otherBody, null, normal * -1, depth);
                return;
            }
            float speed = Dot(body.velocity, normal);
            float otherSpeed = otherBody ? Dot(otherBody.velocity, normal) : -speed;
            float share = otherBody ? 0.5f : 1;
            body.transform.position = body.transform.position + (Vector3)(normal * (depth * share));
            if (otherBody)
            {
                otherBody.transform.position = otherBody.transform.position - (Vector3)(normal * (depth * share));
            }
            if (speed - otherSpeed >= 0)
            {
                return;
            }
            body.velocity = body.velocity + normal * (otherSpeed - speed);
            if (otherBody)
            {
                otherBody.velocity = otherBody.velocity + normal * (speed - otherSpeed);
            }
        }

        static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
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
