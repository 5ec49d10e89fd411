// Stand-in for Unity's UI, events, event system, scene management and audio mixer, and for the
// TextMeshPro, Splines and Mathematics packages and the Spine runtime: only the members the
// project calls, written from those callers; not the packages' code.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// The argument is dropped and no pointer data is held, unlike Unity, whose PointerEventData
    /// keeps the event system and holds position and button fields.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>Calls onClick when clicked while interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // No button check is made, unlike Unity, which answers only a left click; parent
            // CanvasGroups are not consulted either.
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This field is not clamped, unlike Unity's fillAmount setter, which clamps to 0..1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene makes the scene active, destroys what is not kept and raises sceneLoaded.</summary>
    public static class SceneManager
    {
        private static Scene active = new Scene { name = "Main" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// The scene loads at once and sceneLoaded is raised before this returns, unlike Unity,
        /// which finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            active = new Scene { name = "Main" };
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed float parameters; the host exposes one by setting it.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Every name is accepted and gives true, unlike Unity, which returns false for a parameter
        /// the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    // The project imports this namespace without calling into it.
    internal static class RenderingNamespace { }
}

namespace Unity.Mathematics
{
    public struct float3
    {
        public float x, y, z;

        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);
        public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);
    }
}

namespace UnityEngine.Splines
{
    public enum PathIndexUnit { Distance, Normalized, Knot }

    public struct BezierKnot
    {
        public float3 Position;

        public BezierKnot(float3 position) => Position = position;
    }

    /// <summary>Straight segments between the knots, measured by length.</summary>
    public class Spline
    {
        public readonly List<BezierKnot> Knots = new List<BezierKnot>();
        public bool Closed;

        public void Add(BezierKnot knot) => Knots.Add(knot);

        private Vector3 Point(int i) => Knots[i % Knots.Count].Position;
        private int Segments => Closed ? Knots.Count : Knots.Count - 1;
        private float SegmentLength(int i) => Vector3.Distance(Point(i), Point(i + 1));

        internal float Length => Enumerable.Range(0, Math.Max(0, Segments)).Sum(SegmentLength);

        /// <summary>Knot index plus the fraction of the segment, for a distance along the spline.</summary>
        internal float DistanceToKnot(float distance)
        {
            for (int i = 0; i < Segments; i++)
            {
                float len = SegmentLength(i);
                if (distance <= len || i == Segments - 1) return i + (len > 0 ? Mathf.Clamp01(distance / len) : 0);
                distance -= len;
            }
            return 0;
        }

        internal float KnotToDistance(float knot)
        {
            int i = Mathf.Clamp((int)Math.Floor(knot), 0, Math.Max(0, Segments - 1));
            return Enumerable.Range(0, i).Sum(SegmentLength) + (Segments > 0 ? (knot - i) * SegmentLength(i) : 0);
        }

        internal Vector3 Evaluate(float t)
        {
            if (Knots.Count < 2) return Knots.Count == 1 ? Point(0) : Vector3.zero;
            float knot = DistanceToKnot(Mathf.Clamp01(t) * Length);
            int i = Math.Min((int)knot, Segments - 1);
            return Vector3.Lerp(Point(i), Point(i + 1), knot - i);
        }
    }

    public static class SplineUtility
    {
        public static float ConvertIndexUnit(Spline spline, float t, PathIndexUnit fromPathUnit, PathIndexUnit targetPathUnit)
        {
            float length = spline.Length;
            float distance = fromPathUnit == PathIndexUnit.Distance ? t
                : fromPathUnit == PathIndexUnit.Normalized ? t * length : spline.KnotToDistance(t);
            return targetPathUnit == PathIndexUnit.Distance ? distance
                : targetPathUnit == PathIndexUnit.Normalized ? (length > 0 ? distance / length : 0) : spline.DistanceToKnot(distance);
        }
    }

    public class SplineContainer : MonoBehaviour
    {
        public Spline Spline = new Spline();

        /// <summary>The world position at normalized time t.</summary>
        public float3 EvaluatePosition(float t) => transform.TransformPoint(Spline.Evaluate(t));
    }

    /// <summary>Moves its transform along the container's spline over Duration seconds while playing.</summary>
    public class SplineAnimate : MonoBehaviour
    {
        public enum LoopMode { Once, Loop }

        public SplineContainer Container;
        public float Duration = 1f;
        public bool PlayOnAwake = true;
        public LoopMode Loop = LoopMode.Loop;
        public float ElapsedTime;
        public bool IsPlaying { get; private set; }

        public float NormalizedTime
        {
            get => Loop == LoopMode.Loop ? ElapsedTime % Duration / Duration : Mathf.Clamp01(ElapsedTime / Duration);
            set => ElapsedTime = value * Duration;
        }

        private void Start()
        {
            if (PlayOnAwake) Play();
        }

        public void Play() => IsPlaying = true;

        private void Update()
        {
            if (!IsPlaying) return;
            ElapsedTime += Time.deltaTime;
            if (Loop == LoopMode.Once && ElapsedTime >= Duration)
            {
                ElapsedTime = Duration;
                IsPlaying = false;
            }
            // Only the position is set, unlike Unity's SplineAnimate, which by default also
            // rotates the object to follow the spline.
            transform.position = Container.EvaluatePosition(NormalizedTime);
        }
    }
}

namespace Spine
{
    // The project imports this namespace without calling into it.
    internal static class SpineNamespace { }
}

namespace Spine.Unity
{
    public class SkeletonMecanim : MonoBehaviour
    {
        public Dictionary<Material, Material> CustomMaterialOverride = new Dictionary<Material, Material>();
    }
}

namespace Spine.Unity.Examples
{
    public class MaterialReplacement : MonoBehaviour
    {
        public bool replacementEnabled;
    }
}
