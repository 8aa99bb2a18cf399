// Stand-in for Unity's built-in components (Camera, Light, Renderer, Animation, AudioSource, ParticleSystem, Rigidbody, Collider) and Physics: no rendering, no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.camera != null) return go.camera;
                return null;
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = local.x / (local.z * TanHalf * aspect), y = local.y / (local.z * TanHalf);
            return new Vector3((x + 1) / 2 * pixelWidth, (y + 1) / 2 * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = position.x / pixelWidth * 2 - 1, y = position.y / pixelHeight * 2 - 1;
            Vector3 local = new Vector3(x * position.z * TanHalf * aspect, y * position.z * TanHalf, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Flare : Object { }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Flare flare;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            // A shader that is not defined gives a new shader by that name in this stub, unlike
            // Unity, which returns null.
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        /// <summary>
        /// Returns the same material object, making a Diffuse one when none is set; Unity instead
        /// copies the shared material for this renderer on first access.
        /// </summary>
        public Material material { get { return shared ?? (shared = new Material(Shader.Find("Diffuse"))); } set { shared = value; } }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, length = clip.length };
        }

        public bool Play(string name)
        {
            if (!states.ContainsKey(name)) return false;
            playing = name;
            return true;
        }

        public void CrossFade(string name) { Play(name); }
        /// <summary>
        /// The fade length is ignored and the switch is instant; Unity blends over it.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        /// <summary>
        /// A played clip counts as playing until another is played; Unity stops it at the clip's
        /// end unless it loops.
        /// </summary>
        public bool IsPlaying(string name) { return playing == name; }

        internal override void Cloned()
        {
            var copy = new Dictionary<string, AnimationState>();
            foreach (var pair in states) copy[pair.Key] = new AnimationState { name = pair.Value.name, length = pair.Value.length, speed = pair.Value.speed };
            states = copy;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound is made, and isPlaying stays true until Stop; in Unity it turns false when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;

        internal void Step(float dt)
        {
            // Only gravity and velocity are applied, with no drag or collisions, unlike Unity's
            // physics.
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
        }
    }

    // An axis-aligned box around the object's position.
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + center, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders()
        {
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) if (c.enabled) yield return c;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = distance;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                float near = 0, far = best;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float min = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float max = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Mathf.Abs(v) < 1e-8f) { hit = o >= min && o <= max; continue; }
                    float t1 = (min - o) / v, t2 = (max - o) / v;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    hit = near <= far;
                }
                // A ray starting inside a box hits it at distance 0; Unity's Raycast does not
                // report colliders that contain the origin.
                if (hit && near <= best && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c, point = origin + d * near, distance = near };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                if ((closest - position).magnitude <= radius) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near and far planes, their normals pointing into the view.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 f = t.forward, p = t.position;
            float v = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), h = v * camera.aspect;
            Quaternion r = t.rotation;
            Vector3 tl = r * new Vector3(-h, v, 1), tr = r * new Vector3(h, v, 1), bl = r * new Vector3(-h, -v, 1), br = r * new Vector3(h, -v, 1);
            return new Plane[] { Side(bl, tl, f, p), Side(tr, br, f, p), Side(br, bl, f, p), Side(tl, tr, f, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane) };
        }

        static Plane Side(Vector3 a, Vector3 b, Vector3 forward, Vector3 point)
        {
            Vector3 n = Vector3.Cross(a, b);
            return new Plane(Vector3.Dot(n, forward) < 0 ? -n : n, point);
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal, e = bounds.extents;
                Vector3 corner = bounds.center + new Vector3(n.x >= 0 ? e.x : -e.x, n.y >= 0 ? e.y : -e.y, n.z >= 0 ? e.z : -e.z);
                if (plane.GetDistanceToPoint(corner) < 0) return false;
            }
            return true;
        }
    }
}
