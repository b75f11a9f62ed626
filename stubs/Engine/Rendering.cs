// Stand-in for Unity's engine (UnityEngine): camera, sprites, colliders and raycasts, the animator and audio.
// Nothing is drawn or heard: each keeps the state the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic maths from Screen.width/height, orthographicSize and aspect; it looks along +z.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>
        /// Returns the first enabled camera whatever its tag, where Unity's Camera.main wants the
        /// tag MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        /// <summary>
        /// Uses orthographic maths even when orthographic is false and ignores rotation, unlike
        /// Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
            return new Ray(origin, Vector3.forward);
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        /// <summary>
        /// A blank sprite of the given size in world units.
        /// </summary>
        public static Sprite Create(string name, Vector2 size)
        {
            return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0)) };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>
        /// Each renderer gets its own material the first time it is asked for.
        /// </summary>
        public Material material
        {
            // A new white material on first use; Unity instead copies the renderer's shared
            // material.
            get { return m_Material ?? (m_Material = new Material()); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
                Vector3 scale = transform.lossyScale;
                // Ignores rotation and the sprite's pivot, which Unity's bounds include.
                return new Bounds(transform.position, new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0));
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    /// <summary>
    /// An axis-aligned box at the object's position plus center, of size times |scale|.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active box collider along the ray.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool found = false;
            // Only unrotated box colliders are tested; Unity's Raycast checks every collider type.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled)
                    continue;
                Vector3 scale = box.transform.lossyScale;
                Vector3 half = new Vector3(box.size.x * Math.Abs(scale.x), box.size.y * Math.Abs(scale.y), box.size.z * Math.Abs(scale.z)) * 0.5f;
                Vector3 center = box.transform.position + box.center;
                // A ray starting inside a box hits it at distance 0 here; Unity skips such a
                // collider.
                if (Enter(ray, center - half, center + half, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    found = true;
                    hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(distance), distance = distance };
                }
            }
            return found;
        }

        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float enter)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z };
            float[] high = { max.x, max.y, max.z };
            enter = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                        return false;
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis];
                float t2 = (high[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            enter = near;
            return true;
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>
    /// Plays its clip once from the start each time it is enabled, sending each event's function to the
    /// components of its object when the event's time has passed.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        public AnimationClip clip;
        float m_Time;
        int m_NextEvent;

        void OnEnable()
        {
            m_Time = 0;
            m_NextEvent = 0;
        }

        void Update()
        {
            if (clip == null)
                return;
            m_Time += Time.deltaTime;
            while (m_NextEvent < clip.events.Length && clip.events[m_NextEvent].time <= m_Time + 1e-4f)
                SendMessage(clip.events[m_NextEvent++].functionName);
        }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    /// <summary>
    /// Remembers what would play; nothing sounds.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        /// <summary>
        /// Stand-in only: every clip that Play or PlayOneShot would have sounded.
        /// </summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
                return;
            // Stays true until Stop; Unity clears it when a clip that does not loop ends.
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null)
                played.Add(oneShot);
        }
    }
}
