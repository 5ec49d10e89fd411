/*
 * Runs single behaviours through simulated frames and checks the outcome against values traced
 * from their settings. The behaviours are a walker on a route with dwells, triggers, tilt and
 * perspective scaling, and a walker swinging round a target. The rest are random idles feeding an
 * audio sequence, angle-driven volume, a drag- and key-driven camera, several one-off switches and
 * effects, and the gizmos they draw. Each test builds its objects inside Engine.Load, then
 * advances with Engine.Run or Engine.Frame. It compares positions, animator states, played clips
 * and recorded Gizmos calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests : Host
{
    [Fact]
    public void ARouteIsWalkedInOrderWithDwellsAnimationsTiltAndPerspective()
    {
        Animator walker = null;
        Engine.Load(() =>
        {
            walker = Go("Walker").AddComponent<Animator>();
            var go = walker.gameObject;
            Add<MoveBetweenTargets>(go, "speed", 4f, "loop", false, "enableRotation", true);
            // Later checks place A, B and C at (2, 0), (4, 2) and the origin. At speed 4 the legs
            // take 0.5 s, about 0.71 s (√8 / 4) and about 1.12 s (√20 / 4).
            go.GetComponent<MoveBetweenTargets>().movePoints = new List<Transform> { Go("A", 2).transform, Go("B", 4, 2).transform, Go("C").transform };
            Add<Dwelling>(go, "enableDwellTime", true, "dwellTimeRange", new Vector2(0.4f, 0.6f),
                "customDwellTimes", new List<Dwelling.TargetDwellTime> { new Dwelling.TargetDwellTime { targetIndex = 1, dwellTime = 1 } });
            Add<TargetAnimations>(go, "targetTriggers", new List<TargetAnimations.TargetAnimationPair> { new TargetAnimations.TargetAnimationPair { targetIndex = 1, triggerName = "wave" } });
            Add<PerspectiveScaler>(go, "yScaleFactor", 0.1f);
        });
        Engine.Run(0.3f);
        Assert.True(walker.GetBool("isWalking"));
        Assert.Equal(1, walker.transform.localScale.x);
        // At 0.8 s the 0.5 s first leg is done, and the random dwell of 0.4 to 0.6 s keeps the
        // walker idle at x 2.
        Engine.Run(0.5f);
        Assert.Equal(2, walker.transform.position.x, 0);
        Assert.Equal("idle", State(walker));
        Assert.False(walker.GetBool("isWalking"));
        Engine.Run(0.9f);
        // eulerAngles reports 0 to 360, so a z above 340 is a tilt of under 20 degrees in the
        // negative direction.
        Assert.True(walker.transform.eulerAngles.z > 340);
        Engine.Run(0.3f);
        // B is reached between 0.5 + 0.4 + 0.71 ≈ 1.61 s and 0.5 + 0.6 + 0.71 ≈ 1.81 s, before
        // this check at 2.0 s. The expected 0.8 scale equals 1 − 0.1 × 2 for y 2 and a factor of
        // 0.1.
        Assert.True(Vector3.Distance(new Vector3(4, 2, 0), walker.transform.position) <= 0.1f);
        Assert.Equal("wave", State(walker));
        Assert.Equal(0.8f, walker.transform.localScale.x, 1);
        Vector3 dwelling = walker.transform.position;
        // Target 1's own dwell of 1 s must replace the random range. Arriving no earlier than 1.61
        // s, the walker cannot leave before 2.61 s, whereas a random dwell would have freed it by
        // 2.41 s.
        Engine.Run(0.6f);
        Assert.Equal(dwelling, walker.transform.position);
        // With loop false the walk ends at C by about 3.9 s. The last leg heads left, so the x
        // scale stays at −1.
        Engine.Run(2.1f);
        Assert.True(walker.transform.position.magnitude <= 0.1f);
        Assert.False(walker.GetComponent<MoveBetweenTargets>().IsMoving);
        Assert.False(walker.GetBool("isWalking"));
        Assert.Equal(-1, walker.transform.localScale.x, 2);
        // StartMoving begins again from the first target: A is 2 units away, 0.5 s at speed 4.
        walker.GetComponent<MoveBetweenTargets>().StartMoving();
        Engine.Run(0.6f);
        Assert.True(Vector3.Distance(new Vector3(2, 0, 0), walker.transform.position) <= 0.1f);
    }

    [Fact]
    public void WalkingAroundGoesOutToMaxAngleAndBackThenStops()
    {
        WalkAround walker = null;
        Engine.Load(() =>
        {
            MainCamera();
            var rock = Go("Rock", 0, 3);
            var go = Go("Wolf", 2, 1);
            // The wolf stands 2 units from the rock along x. Turning 1 radian puts it at z = 2 ×
            // sin 1 ≈ 1.68, the value checked after the outward walk.
            Source(go, Clip("howl", 5));
            go.AddComponent<Animator>();
            walker = Add<WalkAround>(go, "MoveOnStart", true, "RotationSpeed", 1f, "MaxAngle", 1f, "DelayBetween", 0.5f, "LoopForever", false);
            walker.Target = rock.transform;
        });
        bool stopped = false;
        walker.OnStoppedWalking += () => stopped = true;
        // MaxAngle 1 at RotationSpeed 1 fits an outward walk of about 1 s. The checks at 0.5, 1.1,
        // 1.6 and 2.7 s see walking out, idle during DelayBetween, walking back with the x scale
        // flipped to 1, and stopped at the start.
        Engine.Run(0.5f);
        Assert.Equal("walk", State(walker));
        Assert.True(walker.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(-1, walker.transform.localScale.x);
        Assert.True(walker.transform.forward.z < -0.9f);
        Engine.Run(0.6f);
        Assert.Equal("idle", State(walker));
        Assert.Equal(2 * Mathf.Sin(1), walker.transform.position.z, 1);
        Engine.Run(0.5f);
        Assert.Equal("walk", State(walker));
        Assert.Equal(1, walker.transform.localScale.x);
        Assert.False(stopped);
        Engine.Run(1.1f);
        Assert.True(stopped);
        Assert.Equal(2, walker.transform.position.x, 1);
        Assert.Equal(1, walker.transform.position.y);
    }

    [Fact]
    public void RandomIdlesPlayTheSequencesNextSoundUntilStopped()
    {
        AudioClip a = Clip("a", 0.2f), b = Clip("b", 0.2f), c = Clip("c", 3);
        AnimationRandomDelay idle = null;
        AudioCustomPlayback playback = null;
        Engine.Load(() =>
        {
            var go = Go("Panda");
            go.AddComponent<Animator>();
            playback = Source(go, null).gameObject.AddComponent<AudioCustomPlayback>();
            Add<AudioSequence>(go, "sequenceItems", new List<AudioSequence.AudioSequenceItem> { new() { clip = a }, new() { clip = b } }, "playback", playback);
            idle = Add<AnimationRandomDelay>(go, "minDelaySeconds", 1f, "maxDelaySeconds", 2f, "animationDurationSeconds", 0.5f, "animationTrigger", "blink");
        });
        // Delays fall between 1 and 2 s, so nothing has played at 0.95 s and a blink has by 2.05
        // s.
        Engine.Run(0.95f);
        Assert.Null(State(idle));
        Engine.Run(1.1f);
        Assert.Equal("blink", State(idle));
        Engine.Run(5);
        // The two-clip sequence wraps round, so the third sound is a again.
        Assert.Equal(new[] { a, b, a }, Played(idle).Take(3));
        idle.StopAnimation();
        int played = Played(idle).Count;
        Engine.Run(5);
        // After StopAnimation, five more seconds add no sounds.
        Assert.Equal(played, Played(idle).Count);

        // The third argument sets the source's start time to 1 s. Once disabled, the playback
        // component ignores the call, leaving c as the last clip.
        playback.PlayClipWithTiming(c, 0.5f, 1);
        Assert.Equal(1, playback.GetComponent<AudioSource>().time);
        Assert.Same(c, Played(idle).Last());
        playback.enabled = false;
        playback.PlayClipWithTiming(a);
        Assert.Same(c, Played(idle).Last());
    }

    [Fact]
    public void SoundFollowsTheViewAngleAndReplaysEveryEightSeconds()
    {
        AudioSource source = null;
        Engine.Load(() =>
        {
            MainCamera();
            source = Source(Go("Bird"), Clip("tweet"));
            source.transform.position = new Vector3(0, 0, 10);
            source.gameObject.AddComponent<AudioAngleVolume>();
        });
        Engine.Run(0.5f);
        // Straight ahead at (0, 0, 10) the volume is full and the clip has played once.
        Assert.Equal(1, source.volume, 3);
        Assert.Single(source.Played);
        // Seen from (0, 0, −10), the new point lies 10 units away and 20 degrees off the z axis,
        // and should give a volume of about 0.71.
        source.transform.position = new Vector3(10 * Mathf.Sin(20 * Mathf.Deg2Rad), 0, 10 * Mathf.Cos(20 * Mathf.Deg2Rad) - 10);
        Engine.Frame();
        Assert.Equal(0.71f, source.volume, 2);
        source.transform.position = new Vector3(10, 0, -10);
        // (10, 0, −10) lies 90 degrees off to the side and must be silent; the eight seconds run
        // here bring the second play.
        Engine.Run(8);
        Assert.Equal(0, source.volume);
        Assert.Equal(2, source.Played.Count);
    }

    [Fact]
    public void StreetViewTurnsTheCameraByDragAndKeysWithinThePitchClamp()
    {
        Camera cam = null;
        Engine.Load(() =>
        {
            cam = MainCamera();
            Add<StreetViewCamera>(Go("Street view"), "speed", 100f);
        });
        Engine.KeyDown(KeyCode.Mouse0);
        Engine.Frame();
        Engine.Axis("Mouse X", 19.2f);
        Engine.Frame();
        Engine.Axis("Mouse X", 0);
        Engine.Frame();
        // One frame of Mouse X 19.2 at speed 100 must bring the yaw to 360 − 60 = 300, a 60 degree
        // turn in the negative direction.
        Assert.Equal(360 - 100 * 0.01f * 60, cam.transform.eulerAngles.y, 1);
        Engine.KeyUp(KeyCode.Mouse0);

        Engine.KeyDown(KeyCode.RightArrow);
        Engine.Run(0.5f);
        Engine.KeyUp(KeyCode.RightArrow);
        Engine.KeyDown(KeyCode.DownArrow);
        Engine.Run(3);
        Vector3 angles = cam.transform.eulerAngles;
        // Right arrow for 0.5 s at speed 100 adds 50 degrees, taking yaw from 300 to 350. Three
        // seconds of down arrow would pitch far past the clamp, which holds x between 78 and 80,
        // while roll stays at 0.
        Assert.Equal(300 + 50, angles.y, 0);
        Assert.InRange(angles.x, 78, 80);
        Assert.True(angles.z < 0.01f || angles.z > 359.99f);
    }

    [Fact]
    public void SwitchesAndOneOffsDoTheirOneThing()
    {
        AudioClip on = Clip("on"), off = Clip("off");
        ClickSwitchInteraction lamp = null;
        Animator trigger = null, state = null, empty = null, glow = null;
        GameObject sparks = null, bubbles = null, spinner = null;
        MeshRenderer tinted = null;
        ReenableButtonAfterDelay reenable = null;
        AudioSource pop = null;
        Engine.Load(() =>
        {
            var source = Source(Go("Lamp"), null);
            source.gameObject.AddComponent<Animator>();
            lamp = Add<ClickSwitchInteraction>(source.gameObject, "aSource", source, "switchOn", on, "switchOff", off);
            trigger = Add<StartAnimation>(Go("Trigger"), "target", "wave").gameObject.AddComponent<Animator>();
            state = Add<StartAnimation>(Go("State"), "target", "sit", "startMode", StartAnimation.AnimationStartMode.StateName).gameObject.AddComponent<Animator>();
            empty = Go("Empty").AddComponent<StartAnimation>().gameObject.AddComponent<Animator>();
            var glowing = Go("Glowing");
            glowing.AddComponent<Animator>();
            glow = Go("Glow", 0, 0, glowing.transform).AddComponent<Animator>();
            glowing.AddComponent<GlowSprite>();
            tinted = Add<ColorTint>(Go("Tinted"), "tintColor", new Color(1, 0, 0)).gameObject.AddComponent<MeshRenderer>();
            sparks = Go("Sparks");
            var main = sparks.AddComponent<CFX_AutoDestructShuriken>().GetComponent<ParticleSystem>().main;
            main.loop = false;
            main.duration = 1;
            bubbles = Go("Bubbles");
            var bubblesMain = bubbles.AddComponent<ParticleSystem>().main;
            bubblesMain.loop = false;
            bubbles.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
            pop = Source(Go("Pop"), Clip("pop"));
            Add<TriggerBubble>(pop.gameObject, "aS", pop);
            var button = Go("Button").AddComponent<Button>();
            button.interactable = false;
            reenable = button.gameObject.AddComponent<ReenableButtonAfterDelay>();
            spinner = Go("Spinner");
            spinner.AddComponent<Loading>();
        });
        // SendMessage calls TriggerBubble's collision handler directly, passing the sparks object
        // as the colliding particles.
        pop.gameObject.SendMessage("OnParticleCollision", sparks);
        Assert.True(pop.isPlaying);
        reenable.ReenableButton(1);
        Engine.Frame();
        // The spinner's angle is read now so its turn over the next 1.1 s can be measured: 98 to
        // 100 degrees lower, about 90 degrees per second.
        float spun = spinner.transform.eulerAngles.z;
        lamp.Switch();
        Assert.True(lamp.GetComponent<Animator>().GetBool("on"));
        lamp.Switch();
        Assert.False(lamp.GetComponent<Animator>().GetBool("on"));
        // Each Switch flips the "on" bool and plays the matching clip, so two calls give on, then
        // off.
        Assert.Equal(new[] { on, off }, Played(lamp));
        Assert.Equal("wave", State(trigger));
        Assert.Equal("sit", State(state));
        // A StartAnimation with no target sets no state.
        Assert.Null(State(empty));
        glow.transform.parent.GetComponent<GlowSprite>().Glow(true);
        Assert.True(Glows(glow));
        var block = new MaterialPropertyBlock();
        tinted.GetPropertyBlock(block);
        // ColorTint writes red to _Color in the renderer's property block, while _Black reads as
        // transparent black.
        Assert.Equal(new Color(1, 0, 0), block.GetColor("_Color"));
        Assert.Equal(new Color(0, 0, 0, 0), block.GetColor("_Black"));

        Engine.Run(1.1f);
        Assert.True(reenable.GetComponent<Button>().interactable);
        Assert.InRange(spinner.transform.eulerAngles.z, spun - 100, spun - 98);
        Engine.Run(0.5f);
        // The sparks, non-looping with a 1 s duration, are destroyed by 1.6 s. Unity's == reports
        // them as null, while the C# reference itself is still set.
        Assert.True(sparks == null);
        Assert.False(sparks is null);
        Engine.Run(4);
        // OnlyDeactivate switches the bubbles off instead of destroying them.
        Assert.False(bubbles.activeSelf);
        Assert.True(bubbles != null);
    }

    [Fact]
    public void TheGizmoPassDrawsSpheresTheRouteAndTheSoundCone()
    {
        GameObject wire = null, solid = null, route = null, bird = null;
        Engine.Load(() =>
        {
            MainCamera();
            wire = Add<SphereGizmo>(Go("Wire"), "wireframe", true, "color", new Color(0, 1, 0)).gameObject;
            solid = Go("Solid").AddComponent<SphereGizmo>().gameObject;
            var mover = Go("Route").AddComponent<MoveBetweenTargets>();
            mover.movePoints = new List<Transform> { Go("P1").transform, Go("P2", 1).transform, Go("P3", 2).transform };
            route = mover.gameObject;
            bird = Go("Bird", 0, 0);
            bird.transform.position = new Vector3(0, 0, 5);
            bird.AddComponent<AudioAngleVolume>();
        });
        wire.SendMessage("OnDrawGizmos");
        solid.SendMessage("OnDrawGizmos");
        // A SphereGizmo with no color set draws a solid red sphere.
        Assert.Equal(new[] { ("WireSphere", new Color(0, 1, 0)), ("Sphere", new Color(1, 0, 0)) }, Gizmos.Calls);

        Gizmos.Calls.Clear();
        route.SendMessage("OnDrawGizmos");
        // Three route points give three Line calls, and the sphere and last call use fixed colors.
        Assert.Equal(3, Gizmos.Calls.Count(c => c.shape == "Line"));
        Assert.Equal(new Color(1f, 0.89f, 0.745f), Gizmos.Calls.First(c => c.shape == "Sphere").color);
        Assert.Equal(0.51f, Gizmos.Calls.Last().color.g, 3);

        Gizmos.Calls.Clear();
        bird.SendMessage("OnDrawGizmosSelected");
        // The sound cone is drawn as four rays, a line and a final ray, in that order.
        Assert.Equal(new[] { "Ray", "Ray", "Ray", "Ray", "Line", "Ray" }, Gizmos.Calls.Select(c => c.shape));
    }
}
