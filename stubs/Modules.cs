// Stand-in for Unity's engine modules that the project calls: input, screen, application, debug,
// camera and 3D raycasts, animator, audio, renderers, particles, gizmos and 2D physics. Written
// from the project's callers; not Unity's code. A renderer is not rebuilt: renderers hold values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Space = 32, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude;
    }

    public class Compass
    {
        public bool enabled;
    }

    /// <summary>Input state that the host sets through Engine.Tap, KeyDown, KeyUp and Axis.</summary>
    public static class Input
    {
        internal static Vector3 mouse;
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        public static int touchCount => 0;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Compass compass { get; private set; } = new Compass();

        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        internal static void Press(KeyCode key) => down.Add(key);
        internal static void Release(KeyCode key) => up.Add(key);
        internal static void BeginFrame() { down.Clear(); up.Clear(); }

        internal static void Clear()
        {
            mouse = Vector3.zero;
            axes.Clear(); down.Clear(); up.Clear();
            simulateMouseWithTouches = true;
            gyro = new Gyroscope();
            compass = new Compass();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; }

        /// <summary>
        /// The new size shows at once and fullscreen is ignored. Unity applies the change at the
        /// end of the frame and does switch fullscreen.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>OpenURL and Quit are recorded for the host in OpenedURLs and QuitRequested.</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url) => OpenedURLs.Add(url);
        public static void Quit() => QuitRequested = true;

        internal static void Log(string message, LogType type) =>
            logMessageReceived?.Invoke(message, new System.Diagnostics.StackTrace(2).ToString(), type);

        internal static void Clear()
        {
            logMessageReceived = null;
            OpenedURLs.Clear();
            QuitRequested = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        private static void Write(object message, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
            Application.Log($"{message}", type);
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main =>
            (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        private Vector2 HalfSize(float depth)
        {
            float h = orthographic ? orthographicSize : depth * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector2(h * aspect, h);
        }

        /// <summary>Viewport coordinates (0..1) and the depth in front of the camera.</summary>
        internal Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 half = HalfSize(local.z);
            return new Vector3((local.x / half.x + 1) / 2, (local.y / half.y + 1) / 2, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        }

        /// <summary>The world point at the screen position, p.z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float vx = (p.x / Screen.width - rect.x) / rect.width, vy = (p.y / Screen.height - rect.y) / rect.height;
            Vector2 half = HalfSize(p.z);
            return transform.position + transform.rotation * new Vector3((vx * 2 - 1) * half.x, (vy * 2 - 1) * half.y, p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Tests the ray against the bounds of the enabled 3D colliders on active objects.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            hitInfo.distance = float.MaxValue;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if (c.enabled && c.bounds.IntersectRay(ray, out float d) && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d };
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation is ignored, so the box stays aligned to the world axes and only takes the
        /// absolute lossy scale. Unity's Collider.bounds encloses the rotated box, so a rotated
        /// collider gets a larger box there.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)));

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state) => this.state = state;

        public int shortNameHash => state == null ? 0 : Animator.StringToHash(state);
        /// <summary>A state's tag is its name here.</summary>
        public int tagHash => shortNameHash;
        public bool IsName(string name) => state == name;
    }

    /// <summary>
    /// An animator with no controller asset: parameters are stored, a trigger enters the state of
    /// its own name and Play enters the named state.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        /// <summary>Host side: the name of the state the animator is in.</summary>
        public string CurrentState { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                return (int)h;
            }
        }

        /// <summary>An animator that is not active and enabled ignores the trigger.</summary>
        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled) return;
            parameters[name] = true;
            CurrentState = name;
        }

        public void ResetTrigger(string name) => parameters.Remove(name);
        public void Play(string stateName) => CurrentState = stateName;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(CurrentState);
        /// <summary>
        /// Transitions are instant here, so this is always false. Unity reports true while a blend
        /// between states runs.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays for the clip's length unless it loops; Played records every clip started, for the host.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop;
        public bool playOnAwake = true;
        public float time;
        public float maxDistance = 500f;
        public readonly List<AudioClip> Played = new List<AudioClip>();
        private double playFrom, playUntil, oneShotUntil;

        public bool isPlaying => Time.now < playUntil || Time.now < oneShotUntil;

        internal override void EngineAwake()
        {
            if (playOnAwake && isActiveAndEnabled) Play();
        }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            Played.Add(clip);
            playFrom = Time.now + delay;
            playUntil = loop ? double.MaxValue : playFrom + clip.length - time;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            Played.Add(clip);
            oneShotUntil = Math.Max(oneShotUntil, Time.now + clip.length);
        }

        public void Stop() => playUntil = oneShotUntil = 0;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is dropped and no pixels are allocated. Unity's Texture2D keeps its width and
        /// height and allocates that many pixels.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Bounds bounds { get; private set; }

        /// <summary>
        /// The pivot is ignored, so the bounds are always centred on the origin. Unity offsets a
        /// sprite's bounds by its pivot, so a pivot of (0, 0) puts the centre at half the size.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, name = texture.name, bounds = new Bounds(Vector3.zero, new Vector3(rect.width, rect.height) / pixelsPerUnit) };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Texture mainTexture { get; set; }

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0f;
    }

    /// <summary>Holds its values; bounds follow the transform and isVisible is whether they overlap Camera.main's view.</summary>
    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;
        private Dictionary<string, object> block = new Dictionary<string, object>();

        public bool enabled = true;
        public int sortingOrder;

        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }

        public Material material
        {
            get
            {
                if (!instanced) shared = shared == null ? new Material() : new Material(shared);
                instanced = true;
                return shared;
            }
            set => sharedMaterial = value;
        }

        protected virtual Vector3 LocalSize => Vector3.one;

        /// <summary>
        /// As with BoxCollider, rotation is ignored here, unlike Unity, whose renderer bounds
        /// enclose the rotated mesh or sprite in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, BoxCollider.Abs(Vector3.Scale(LocalSize, transform.lossyScale)));

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (cam == null || !enabled || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue, maxZ = float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
                    Vector3 v = cam.WorldToViewportPoint(corner);
                    minX = Math.Min(minX, v.x); maxX = Math.Max(maxX, v.x);
                    minY = Math.Min(minY, v.y); maxY = Math.Max(maxY, v.y); maxZ = Math.Max(maxZ, v.z);
                }
                return maxZ > 0 && minX <= 1 && maxX >= 0 && minY <= 1 && maxY >= 0;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = new Dictionary<string, object>(properties.values);
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.values = new Dictionary<string, object>(block);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        protected override Vector3 LocalSize => sprite == null ? Vector3.one : sprite.bounds.size;
    }

    /// <summary>Plays on awake; a non-looping system ends after its duration.</summary>
    public class ParticleSystem : Component
    {
        private double playedAt = double.NaN, stoppedAt = double.NaN;

        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.looping; set => system.looping = value; }
            public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
        }

        private float duration = 5f;
        private bool looping = true, playOnAwake = true;

        public MainModule main => new MainModule { system = this };

        public bool isPlaying => !double.IsNaN(playedAt) && double.IsNaN(stoppedAt) && (looping || Time.now < playedAt + duration);

        internal override void EngineAwake()
        {
            if (playOnAwake) Play();
        }

        /// <summary>
        /// Unity's Play and Stop also act on child systems by default, but here they change only
        /// this system.
        /// </summary>
        public void Play()
        {
            playedAt = Time.now;
            stoppedAt = double.NaN;
        }

        public void Stop() => stoppedAt = Time.now;

        /// <summary>
        /// A stopped system is dead at once here because no particles are simulated. Unity's
        /// IsAlive stays true after Stop until the emitted particles have expired.
        /// </summary>
        public bool IsAlive(bool withChildren = true) =>
            isPlaying || withChildren && GetComponentsInChildren<ParticleSystem>().Any(p => p != this && p.isPlaying);
    }

    /// <summary>Records what the editor's gizmo pass asks it to draw, with the colour of each call.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static readonly List<(string shape, Color color)> Calls = new List<(string, Color)>();

        public static void DrawSphere(Vector3 center, float radius) => Calls.Add(("Sphere", color));
        public static void DrawWireSphere(Vector3 center, float radius) => Calls.Add(("WireSphere", color));
        public static void DrawLine(Vector3 from, Vector3 to) => Calls.Add(("Line", color));
        public static void DrawRay(Vector3 from, Vector3 direction) => Calls.Add(("Ray", color));
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.Layers, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
        internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        /// <summary>
        /// Bodies never sleep in this stub, so there is nothing to wake. Unity's WakeUp makes a
        /// sleeping body simulate again.
        /// </summary>
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected virtual Vector2 LocalSize => Vector2.zero;

        public Bounds bounds =>
            new Bounds(transform.position + Vector3.Scale(offset, transform.lossyScale), BoxCollider.Abs(Vector3.Scale(LocalSize, transform.lossyScale)));

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }

        internal bool Live => enabled && gameObject.activeInHierarchy && !destroyed;

        /// <summary>Whether this collider overlaps or touches an enabled collider on one of the layers.</summary>
        public bool IsTouchingLayers(int layerMask = ~0) =>
            Physics2D.Colliders().Any(c => c != this && (layerMask & 1 << c.gameObject.layer) != 0 && Physics2D.Touching(this, c));

        internal bool HitBy(Ray ray, out float distance)
        {
            distance = 0;
            if (Math.Abs(ray.direction.z) < 1e-6f) return false;
            distance = (transform.position.z - ray.origin.z) / ray.direction.z;
            Vector3 p = ray.GetPoint(distance);
            Bounds b = bounds;
            return distance >= 0 && p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        protected override Vector2 LocalSize => size;
    }

    /// <summary>
    /// Dynamic bodies fall, move by their velocity and are pushed out of solid colliders that have no
    /// dynamic body, stopping on that axis; overlaps that involve a trigger and a body send
    /// OnTriggerEnter2D and OnTriggerExit2D to both sides.
    /// </summary>
    public static class Physics2D
    {
        private const float ContactOffset = 0.01f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.Live).ToList();

        internal static bool Touching(Collider2D a, Collider2D b)
        {
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x + ContactOffset && y.min.x <= x.max.x + ContactOffset
                && x.min.y <= y.max.y + ContactOffset && y.min.y <= x.max.y + ContactOffset;
        }

        /// <summary>
        /// Only trigger messages are sent here. Unity also sends OnCollisionEnter2D,
        /// OnCollisionStay2D and OnCollisionExit2D for solid contacts, and OnTriggerStay2D on each
        /// step of an overlap. Unity also keeps dynamic bodies apart from one another, which this
        /// step does not.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb.bodyType != RigidbodyType2D.Dynamic) continue;
                rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                var own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList();
                foreach (var solid in colliders.Where(c => !c.isTrigger && c.attachedRigidbody?.bodyType != RigidbodyType2D.Dynamic))
                    foreach (var mine in own)
                        PushOut(rb, mine.bounds, solid.bounds);
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rbB != null) && ra != rbB && Touching(a, b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Except(contacts).ToList()) Send("OnTriggerEnter2D", a, b);
            foreach (var (a, b) in contacts.Except(now).ToList()) Send("OnTriggerExit2D", a, b);
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static void PushOut(Rigidbody2D rb, Bounds mine, Bounds solid)
        {
            float dx = Math.Min(mine.max.x - solid.min.x, solid.max.x - mine.min.x);
            float dy = Math.Min(mine.max.y - solid.min.y, solid.max.y - mine.min.y);
            if (dx <= 0 || dy <= 0) return;
            if (dy <= dx)
            {
                float sign = mine.center.y >= solid.center.y ? 1 : -1;
                rb.transform.position += new Vector3(0, sign * dy);
                if (rb.velocity.y * sign < 0) rb.velocity.y = 0;
            }
            else
            {
                float sign = mine.center.x >= solid.center.x ? 1 : -1;
                rb.transform.position += new Vector3(sign * dx, 0);
                if (rb.velocity.x * sign < 0) rb.velocity.x = 0;
            }
        }

        private static void Send(string message, Collider2D a, Collider2D b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                var targets = new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct();
                foreach (var g in targets) g.SendMessage(message, other);
            }
        }
    }
}
