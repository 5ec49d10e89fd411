/*
 * Builds test scenes in code for the game's components. Each test class derives from Host, whose
 * constructor resets the engine's shared world. The static helpers then create objects, set
 * serialized fields and read back animator states, glow flags and played clips. Parallel runs are
 * turned off because every test uses that one world.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the scene files would hold, built in code: each test class starts from an empty world.
/// </summary>
public abstract class Host
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test, not once per
    /// class.
    /// </summary>
    protected Host() => Engine.Reset();

    protected static GameObject Go(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields, name and value in turn.</summary>
    protected static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        // Fields come as name/value pairs, so ("nextButton", next) makes one Set call, and every
        // even slot must hold a string.
        for (int i = 0; i < fields.Length; i += 2) Engine.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Mono clip at 1000 samples per second with seconds * 1000 samples, so its length equals
    /// seconds: Clip("music", 100) holds 100000 samples.
    /// </summary>
    protected static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// The rect is width * 100 by height * 100 pixels. At Sprite.Create's default 100 pixels per
    /// unit, Sprite("front", 40) is 40 units wide.
    /// </summary>
    protected static Sprite Sprite(string name, float width = 1, float height = 1) =>
        UnityEngine.Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, width * 100, height * 100), Vector2.zero);

    protected static Camera MainCamera(float x = 0, float y = 0, bool orthographic = false)
    {
        // Camera.main finds this camera by its tag, and Tap relies on that. The z of -10 puts it
        // in front of objects that Go places at z = 0.
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(x, y, -10);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = orthographic;
        return cam;
    }

    protected static GameManager Settings(bool girl = false, GameManager.Language language = GameManager.Language.Portuguese)
    {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.gender = girl;
        gm.language = language;
        return gm;
    }

    /// <summary>The page's UI with its next-page button's animator.</summary>
    protected static Animator PageUI()
    {
        var next = Go("Next").AddComponent<Animator>();
        Add<UI>(Go("UI"), "nextButton", next);
        return next;
    }

    protected static Animator Player(string name = "Player", float x = 0)
    {
        var go = Go(name, x);
        go.tag = "Player";
        go.AddComponent<AudioSource>();
        return go.AddComponent<Animator>();
    }

    /// <summary>A source that the scripts play, not on awake.</summary>
    protected static AudioSource Source(GameObject go, AudioClip clip)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = false;
        return source;
    }

    protected static string State(Component c) => c.GetComponent<Animator>().CurrentState;
    protected static bool Glows(Animator a) => a.GetBool("glow");
    protected static void Tap(Component c) => Engine.Tap(Camera.main.WorldToScreenPoint(c.transform.position));
    protected static List<AudioClip> Played(Component c) => c.GetComponent<AudioSource>().Played;
}
