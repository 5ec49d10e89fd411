/*
 * Tests spline-driven scene components by building GameObjects inside Engine.Load, stepping
 * simulated time with Engine.Run or Engine.Frame, and then asserting on animator states,
 * transforms, renderers and played audio. Path and Walker set up the movement: Path lays out the
 * knots and Walker binds a SplineAnimate, or a subclass, to them with a fixed duration and a
 * single pass. The expected positions come from that duration and the knot layout. Locals assigned
 * inside the Load lambdas are read straight after Load returns, so every assert relies on the
 * lambda having run by then.
 */
using Spine.Unity;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;
using Xunit;

public class SplineTests : Host
{
    /// <summary>
    /// Reads xy as consecutive x,y pairs and makes one knot at z 0 for each pair. For example, (0,
    /// 0, 10, 0) gives a straight line from x 0 to x 10. An odd-length array throws when xy[i + 1]
    /// runs past the end.
    /// </summary>
    private static SplineContainer Path(bool closed, params float[] xy)
    {
        var container = Go("Path").AddComponent<SplineContainer>();
        for (int i = 0; i < xy.Length; i += 2) container.Spline.Add(new BezierKnot(new float3(xy[i], xy[i + 1], 0)));
        container.Spline.Closed = closed;
        return container;
    }

    /// <summary>
    /// Generic so a test can attach CustomSplineAnimate in place of the base type. LoopMode.Once
    /// makes the walker stop at the last knot, and the end-of-path asserts depend on that.
    /// </summary>
    private static T Walker<T>(GameObject go, SplineContainer path, float duration) where T : SplineAnimate
    {
        var animate = go.AddComponent<T>();
        animate.Container = path;
        animate.Duration = duration;
        animate.Loop = SplineAnimate.LoopMode.Once;
        return animate;
    }

    [Fact]
    public void TheCutsceneWalkShrinksAlongItsSplineAndEndsIdle()
    {
        MoveTo walker = null;
        Engine.Load(() =>
        {
            var go = Go("Boy");
            go.AddComponent<Animator>();
            Walker<SplineAnimate>(go, Path(false, 0, 0, 10, 0), 10);
            walker = go.AddComponent<MoveTo>();
        });
        // Halfway through the 10 second walk on the 0-to-10 path, so x is expected near 5 while
        // the walk state is still running.
        Engine.Run(5);
        Assert.Equal("walk", State(walker));
        Assert.Equal(0.7f, walker.transform.localScale.x, 2);
        Assert.Equal(5, walker.transform.position.x, 1);
        // Running 5.1 more seconds carries the total past the 10 second duration, so the spline
        // has finished and MoveTo should report idle and set walkEnd.
        Engine.Run(5.1f);
        Assert.Equal("idle", State(walker));
        Assert.True(walker.walkEnd);
    }

    [Fact]
    public void TheRaftGlidesShowsTheFishSpooksTheSquirrelAndTheCameraFollows()
    {
        Animator squirrel = null, glow = null, fish1 = null;
        Raft raft = null;
        Camera cam = null;
        // Each fish is a child of its own tagged trigger collider. Its MeshRenderer starts
        // disabled, so the test can detect it being shown. The third fish, at x 15, is tagged
        // Untagged, unlike the other two.
        GameObject Fish(float x, string tag)
        {
            var trigger = Go("Fish trigger", x, 0);
            trigger.tag = tag;
            trigger.AddComponent<BoxCollider2D>().isTrigger = true;
            var fish = Go("Fish", x, 0, trigger.transform);
            fish.AddComponent<MeshRenderer>().enabled = false;
            fish.AddComponent<Animator>();
            return fish;
        }
        Engine.Load(() =>
        {
            Settings();
            var raftGo = Go("Raft");
            raftGo.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            raftGo.AddComponent<BoxCollider2D>();
            // 20 units over 10 seconds is 2 units per second. PlayOnAwake is off, so the raft
            // holds still until StartGliding.
            Walker<CustomSplineAnimate>(raftGo, Path(false, 0, 0, 20, 0), 10).PlayOnAwake = false;
            squirrel = Go("Squirrel").AddComponent<Animator>();
            var player = Player("Boy", 0);
            // The player is parented to the raft, so it rides along when the raft moves.
            player.transform.SetParent(raftGo.transform);
            glow = Go("Glow", 0, 0, player.transform).AddComponent<Animator>();
            raft = Add<Raft>(raftGo, "squirrelAnim", squirrel);
            fish1 = Fish(5, "action").GetComponent<Animator>();
            Fish(10, "action");
            Fish(15, "Untagged");

            cam = MainCamera();
            var area = Go("Ocean").AddComponent<SpriteRenderer>();
            area.sprite = Sprite("ocean", 100);
            // rightLimit 12 is lower than the raft's end point of 20, which is why the camera is
            // expected to stop at x 12 at the end.
            var follow = Add<CamController>(cam.gameObject, "area", area, "leftLimit", 0f, "rightLimit", 12f);
            follow.boyGO = player.gameObject;
            follow.girlGO = Go("Girl", 30);
        });
        // One frame before gliding: the glow is expected to be showing, and the squirrel is
        // expected under the player, found by tag.
        Engine.Frame();
        Assert.True(Glows(glow));
        Assert.Equal(player().transform, squirrel.transform.parent);

        raft.StartGliding();
        Assert.False(Glows(glow));
        // At 2 units per second the raft is near x 4.2 here, close enough to reach the first fish
        // trigger at x 5. The asserts expect that fish shown and clicking, the squirrel spooked,
        // and the camera matching the raft.
        Engine.Run(2.1f);
        Assert.True(fish1.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("click", State(fish1));
        Assert.Equal("spook", State(squirrel));
        Assert.Equal(raft.transform.position.x, cam.transform.position.x, 3);
        // 1.1 seconds later the first fish is expected to be hidden again.
        Engine.Run(1.1f);
        Assert.False(fish1.GetComponent<MeshRenderer>().enabled);
        Engine.Run(2.5f);
        Assert.Equal("flinch", State(squirrel));
        // Total run time is now 2.1 + 1.1 + 2.5 + 5 = 10.7 seconds, past the 10 second glide, so
        // the raft should sit at x 20.
        Engine.Run(5);
        Assert.Equal(20, raft.transform.position.x, 1);
        Assert.Equal(12, cam.transform.position.x);
    }

    /// <summary>
    /// Finds the player by the "Player" tag, because the local player variable inside the Load
    /// lambda is out of scope in the test body.
    /// </summary>
    private static GameObject player() => GameObject.FindWithTag("Player");

    [Fact]
    public void TheDragonFliesItsSplineWithFireballsAndFlips()
    {
        P10Dragon dragon = null;
        Animator fire = null;
        Engine.Load(() =>
        {
            var go = Go("Dragon");
            go.AddComponent<Animator>();
            // A closed square of four knots flown over 20 seconds. It stays still until Fly is
            // called.
            Walker<SplineAnimate>(go, Path(true, 0, 0, 10, 0, 10, 10, 0, 10), 20).PlayOnAwake = false;
            fire = Go("Fire", 0, 0, go.transform).AddComponent<Animator>();
            Add<Fireball>(fire.gameObject, "fireball", fire);
            dragon = Add<P10Dragon>(go, "dragon", go.GetComponent<Animator>(), "flip", true);
        });
        Engine.Frame();
        Assert.Equal(new Vector3(10, 0, 0), dragon.transform.position);

        dragon.Fly();
        Assert.Equal("fly", State(dragon));
        Engine.Run(0.55f);
        Assert.Equal("fire", State(fire));
        Assert.Equal(1, dragon.transform.localScale.x);
        // Subtracting Time.time turns each step into an absolute time. The fire animator is reset
        // to idle, checked still idle 0.05 seconds before each expected shot at 5, 7, 13 and 15
        // seconds, and checked firing 0.05 seconds after.
        foreach (float at in new[] { 5, 7, 13, 15 })
        {
            fire.Play("idle");
            Engine.Run(at - 0.05f - Time.time);
            Assert.Equal("idle", State(fire));
            Engine.Run(0.1f);
            Assert.Equal("fire", State(fire));
        }
        // By about 15.05 seconds the dragon is expected to have flipped its x scale to -1 and to
        // be near (0, 9.9) on the loop.
        Assert.Equal(-1, dragon.transform.localScale.x);
        Assert.Equal(0, dragon.transform.position.x, 1);
        Assert.Equal(9.9f, dragon.transform.position.y, 1);
    }

    [Fact]
    public void TheWobbleCreatureShuttlesWobblesAndSpooksThePlayerOnTaps()
    {
        Wobble wobble = null;
        Animator player = null, next = null;
        // The wobble material starts with speed 4 and amount 0.1. The asserts read per-renderer
        // values from a MaterialPropertyBlock, which differ from these over time: 0.07 and 3 at
        // one second, 0.12 and 4 at two.
        var original = new Material();
        var wobbly = new Material();
        wobbly.SetFloat("_WobbleSpeed", 4);
        wobbly.SetFloat("_WobbleAmount", 0.1f);
        Engine.Load(() =>
        {
            Settings();
            next = PageUI();
            MainCamera(0, 0, true);
            player = Player("Player", -8);
            Walker<SplineAnimate>(player.gameObject, Path(false, -8, 0, -6, 0), 3);
            player.gameObject.AddComponent<MoveTo>();
            var go = Go("Wobble");
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>().clip = Clip("wobble");
            go.AddComponent<SkeletonMecanim>();
            go.AddComponent<MeshRenderer>();
            wobble = Add<Wobble>(go, "finalX", Go("X1", 5).transform, "secFinalX", Go("X2", -5).transform,
                "finalY", Go("Y1", 0, 1).transform, "secFinalY", Go("Y2", 0, -1).transform,
                "originalMaterial", original, "wobbleMaterial", wobbly, "texture", new Texture2D(4, 4));
        });
        // After one second the Spine override is expected to map the original material to the
        // wobbly one. The creature faces left (-1) at about y 0.3.
        Engine.Run(1);
        var block = new MaterialPropertyBlock();
        wobble.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        Assert.Same(wobbly, wobble.GetComponent<SkeletonMecanim>().CustomMaterialOverride[original]);
        Assert.Equal(-1, wobble.transform.localScale.x);
        Assert.Equal(0.07f, block.GetFloat("_WobbleAmount"), 3);
        Assert.Equal(3, block.GetFloat("_WobbleSpeed"));
        Assert.Equal(0.3f, wobble.transform.position.y, 1);
        Engine.Run(1);
        wobble.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        Assert.Equal(1, wobble.transform.localScale.x);
        Assert.Equal(0.12f, block.GetFloat("_WobbleAmount"), 3);
        Assert.Equal(4, block.GetFloat("_WobbleSpeed"));

        // A tap is expected to make the creature click and play its audio, and to set the player
        // walking along its short spline.
        Tap(wobble);
        Engine.Run(0.1f);
        Assert.Equal("click", State(wobble));
        Assert.True(wobble.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("walk", State(player));
        Engine.Run(2);
        Assert.True(Glows(next));
        Assert.True(player.GetComponent<MoveTo>().walkEnd);

        // Once idle, the walk only re-triggers idle; off, the spook state stays as its clip would.
        player.GetComponent<MoveTo>().enabled = false;
        // Swapping in a scream clip lets Played record what the spook plays.
        player.GetComponent<AudioSource>().clip = Clip("scream");
        Tap(wobble);
        Engine.Run(0.1f);
        Assert.Equal("spook", State(player));
        // The second tap adds no further play, so the count stays at one.
        Assert.Single(Played(player));
        Tap(wobble);
        Engine.Run(0.1f);
        Assert.Single(Played(player));
    }
}
