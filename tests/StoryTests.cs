/*
 * Tests each page's interaction script over a timed story: which animator state plays, which
 * buttons become interactable, where characters move, and which clips play. Fields are filled by
 * name through Add, and time is stepped with Engine.Run. Most runs overshoot a configured delay by
 * a small margin, such as 1.05 seconds against a 1 second delay, so each assert lands clearly on
 * one side of the threshold. The private helpers create the recurring pieces: a player with a move
 * target, buttons that start disabled, and friends that carry their own laugh clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;

public class StoryTests : Host
{
    /// <summary>
    /// Places the player at x from and passes a new target object at x to as MoveToPosition's
    /// finalX.
    /// </summary>
    private static Animator Walker(float from, float to)
    {
        var player = Player("Player", from);
        Add<MoveToPosition>(player.gameObject, "finalX", Go("Target", to).transform);
        return player;
    }

    /// <summary>
    /// Starting each button non-interactable lets a later true show that the page script enabled
    /// it.
    /// </summary>
    private static Button Disabled(string name)
    {
        var b = Go(name).AddComponent<Button>();
        b.interactable = false;
        return b;
    }

    /// <summary>
    /// The friend gets a clip named after it before it may be deactivated. An inactive friend is
    /// the one the page is expected to leave alone.
    /// </summary>
    private static Animator Friend(string name, bool active = true)
    {
        var go = Go(name);
        Source(go, Clip(name + " laugh"));
        go.SetActive(active);
        return go.AddComponent<Animator>();
    }

    [Fact]
    public void PageOneWalksInHumsAndLaughsWithTheVisibleFriend()
    {
        Animator player = null, girl = null;
        AudioClip hum = Clip("hum"), laugh = Clip("laugh");
        Engine.Load(() =>
        {
            // The player walks from x 6 to x 0, which is leftward, hence the expected x scale of
            // -1.
            player = Walker(6, 0);
            girl = Friend("Girl");
            Add<InteractionsPage1>(player.gameObject, "walkClip", hum, "laughClip", laugh, "friendGirl", girl.gameObject,
                "friendBoy", Friend("Boy", false).gameObject);
        });
        Engine.Frame();
        Assert.Equal("walk", State(player));
        Assert.Equal(-1, player.transform.localScale.x);
        // By 1.55 seconds only the hum is expected. By 2.05 the player has arrived exactly at x 0
        // and is laughing with the active Girl, and the Girl has played one clip.
        Engine.Run(1.55f);
        Assert.Equal(new[] { hum }, Played(player));
        Engine.Run(0.5f);
        Assert.Equal(0, player.transform.position.x);
        Assert.Equal("laugh", State(player));
        Assert.Equal(new[] { hum, laugh }, Played(player));
        Assert.Equal("laugh", State(girl));
        Assert.Single(Played(girl));
    }

    [Fact]
    public void PageTwoGlowsTheThreadAndEnablesItsButtonWhenThePlayerStops()
    {
        Animator player = null, thread = null;
        Button button = null;
        ParticleSystem particles = null;
        Engine.Load(() =>
        {
            Settings();
            player = Walker(0, 6);
            thread = Go("Thread").AddComponent<Animator>();
            button = Disabled("Thread button");
            particles = Go("Sparkles").AddComponent<ParticleSystem>();
            // threadGlowDelay is 1 second, so the thread is expected to glow by 1.05 seconds while
            // its button stays disabled. The particles are expected under the player.
            Add<InteractionsPage2>(Go("Page"), "threadAnim", thread, "threadBtn", button, "threadGlowDelay", 1f, "ps", particles);
        });
        Engine.Run(1.05f);
        Assert.Equal("glow", State(thread));
        Assert.False(button.interactable);
        Assert.Same(player.transform, particles.transform.parent);
        // By 2.15 seconds in total, the button is expected to be interactable.
        Engine.Run(1.1f);
        Assert.True(button.interactable);
    }

    [Fact]
    public void PageFourKungFuBowsThePandaAndLaterTapsRollIt()
    {
        Animator player = null, panda = null, girl = null, next = null;
        Button charButton = null, pandaButton = null;
        InteractionsPage4 page = null;
        // A 3 second roll clip. Three plays of it are expected by the end of the test.
        var roll = Clip("roll", 3);
        Engine.Load(() =>
        {
            Settings();
            next = PageUI();
            player = Walker(-3, 0);
            panda = Go("Panda", 2).AddComponent<Animator>();
            panda.gameObject.AddComponent<AudioCustomPlayback>();
            girl = Go("Girl").AddComponent<Animator>();
            charButton = Disabled("Player button");
            pandaButton = Disabled("Panda button");
            page = Add<InteractionsPage4>(Go("Page"), "pandaAnimator", panda, "pandaButton", pandaButton,
                "pandaLeftTransform", Go("Left", 0).transform, "pandaRightTransform", Go("Right", 4).transform,
                "rollAudio", roll, "charButton", charButton, "girlAnimator", girl, "boyAnimator", Go("Boy").AddComponent<Animator>());
        });
        // At 0.5 seconds the character button is still off. By 1.1 seconds the player and the
        // panda glow, and both buttons are enabled.
        Engine.Run(0.5f);
        Assert.False(charButton.interactable);
        Engine.Run(0.6f);
        Assert.Equal("glow", State(player));
        Assert.Equal("glow", State(panda));
        Assert.True(charButton.interactable && pandaButton.interactable);

        // Three clicks in the same frame are expected to trigger the kung fu and the panda's bow,
        // and to disable the character button.
        for (int i = 0; i < 3; i++) page.PlayerClick();
        Engine.Frame();
        Assert.Equal("kungfu", State(girl));
        Assert.False(charButton.interactable);
        Assert.Equal("bow", State(panda));
        Engine.Run(1.3f);
        Assert.True(Glows(next));

        // The fourth click starts the roll: the panda is expected at the left mark (x 0) after 0.5
        // seconds, at the right mark (x 4) a second later, and back at x 2 with isRolling cleared
        // after 0.55 more.
        page.PlayerClick();
        Engine.Run(0.5f);
        Assert.Equal(0, panda.transform.position.x, 1);
        Assert.True(panda.GetBool("isRolling"));
        Engine.Run(1);
        Assert.Equal(4, panda.transform.position.x, 1);
        Engine.Run(0.55f);
        Assert.Equal(2, panda.transform.position.x);
        Assert.False(panda.GetBool("isRolling"));
        // After the extra 4.7 seconds the roll clip has played three times, and the panda is
        // expected to be bowing at x 2 again.
        Engine.Run(4.7f);
        Assert.Equal(new[] { roll, roll, roll }, Played(panda));
        Assert.Equal("bow", State(panda));
        Assert.Equal(2, panda.transform.position.x);
    }

    [Fact]
    public void PageSixPoursTheTeaAndUnlocksEachButtonInTurn()
    {
        Animator player = null, spoon = null, teapot = null, cup = null;
        Button spoonButton = null, teapotButton = null, cupButton = null;
        InteractionsPage6 page = null;
        Engine.Load(() =>
        {
            Settings();
            player = Player();
            spoon = Go("Spoon").AddComponent<Animator>();
            teapot = Go("Teapot").AddComponent<Animator>();
            cup = Go("Cup").AddComponent<Animator>();
            spoonButton = Disabled("Spoon button");
            teapotButton = Disabled("Teapot button");
            cupButton = Disabled("Cup button");
            var go = Go("Page");
            page = Add<InteractionsPage6>(go, "spoonAnimator", spoon, "teapotAnimator", teapot, "teacupAnimator", cup,
                "teapotGlowDelay", 1f, "teacupFillDelay", 1f, "holdCupDelay", 2f);
            // The sequencer's pairs unlock in order. The spoon pair has no animator, and the test
            // satisfies it by putting the player in "ready".
            Add<InteractionSequencer>(go, "sequence", new List<ButtonAnimationPair> { Pair(spoonButton, null, "ready"),
                Pair(teapotButton, teapot, "glow"), Pair(cupButton, cup, "fill") });
        });
        // After one frame the spoon button is still disabled. Only once the player plays "ready"
        // does the next frame enable it.
        Engine.Frame();
        Assert.False(spoonButton.interactable);
        player.Play("ready");
        Engine.Frame();
        Assert.True(spoonButton.interactable);

        // Each click is followed by a 1 second delay and a 0.05 second margin before the next
        // button is checked.
        page.ClickSpoon();
        Assert.Equal("click", State(spoon));
        Engine.Run(1.05f);
        Assert.True(teapotButton.interactable);
        Assert.False(cupButton.interactable);
        page.ClickTeapot();
        Engine.Run(1.05f);
        Assert.Equal("fill", State(cup));
        Assert.True(cupButton.interactable);
        // The teacup click makes the player drink. holdCupDelay is 2 seconds, so cupRemove is
        // expected at 2.05.
        page.ClickTeacup();
        Assert.Equal("drink", State(player));
        Engine.Run(2.05f);
        Assert.Equal("cupRemove", State(cup));
    }

    /// <summary>
    /// Fills the pair's button and animationName fields by name through Engine.Set, then assigns
    /// the animator through SetAnimator.
    /// </summary>
    private static ButtonAnimationPair Pair(Button button, Animator animator, string state)
    {
        var pair = new ButtonAnimationPair();
        Engine.Set(pair, "button", button);
        Engine.Set(pair, "animationName", state);
        pair.SetAnimator(animator);
        return pair;
    }

    [Fact]
    public void PageSevenPandasTakeTurnsRollingAndTheSquirrelFollowsItsEvents()
    {
        Animator left = null, right = null, squirrel = null;
        Engine.Load(() =>
        {
            left = Go("Left", -1).AddComponent<Animator>();
            right = Go("Right", 1).AddComponent<Animator>();
            // With startDelay 0.5, the left panda pushes at 0.55 seconds. The right panda is then
            // expected at z 2 (rollDistance) before returning to 0. The roles then swap: the right
            // panda pushes and the left one reaches z -2, and later the left pushes again.
            Add<P7PandasPlaying>(Go("Pandas"), "pandaL", left, "pandaR", right, "rollDistance", 2f, "rollDuration", 1f, "startDelay", 0.5f);
            squirrel = Go("Squirrel").AddComponent<Animator>();
            squirrel.gameObject.AddComponent<P7SquirrelMovement>();
        });
        Engine.Run(0.55f);
        Assert.Equal("push", State(left));
        Engine.Run(0.95f);
        Assert.Equal(2, right.transform.position.z, 0);
        Engine.Run(0.55f);
        Assert.Equal(0, right.transform.position.z);
        Assert.Equal("idle", State(left));
        Engine.Run(0.5f);
        Assert.Equal("push", State(right));
        Engine.Run(0.95f);
        Assert.Equal(-2, left.transform.position.z, 0);
        Engine.Run(1.05f);
        Assert.Equal("push", State(left));

        // OnStartedMoving is expected to set isWalking and OnStoppedMoving to clear it. The afraid
        // state triggered in between remains after the stop.
        squirrel.SendMessage("OnStartedMoving");
        Assert.True(squirrel.GetBool("isWalking"));
        squirrel.SendMessage("OnAfraid");
        squirrel.SendMessage("OnStoppedMoving");
        Assert.False(squirrel.GetBool("isWalking"));
        Assert.Equal("afraid", State(squirrel));
    }

    [Fact]
    public void PageNineTakesThePhotoForTheGenderAndHurriesTheCaterpillar()
    {
        Animator player = null, effect = null, girlPhoto = null, boyPhoto = null, caterpillar = null, next = null;
        Button button = null;
        InteractionsPage9 page = null;
        Engine.Load(() =>
        {
            Settings(girl: true);
            next = PageUI();
            player = Player();
            effect = Go("Flash").AddComponent<Animator>();
            girlPhoto = Go("Girl photo").AddComponent<Animator>();
            boyPhoto = Go("Boy photo").AddComponent<Animator>();
            var polaroid = Add<Polaroid>(Go("Polaroid"), "photoEffectAnimator", effect, "polaroidGirl", girlPhoto.gameObject, "polaroidBoy", boyPhoto.gameObject);
            caterpillar = Go("Caterpillar").AddComponent<Animator>();
            button = Disabled("Player button");
            page = Add<InteractionsPage9>(Go("Page"), "charButton", button, "polaroid", polaroid, "caterpillar", caterpillar);
        });
        Engine.Frame();
        // Playing the player's glow state, then its idle state, drives the page: the button is
        // enabled first, and the idle state leads to the flash at 0.55 seconds. Only the girl
        // photo is expected to be shown, because Settings selects girl, and the boy photo reports
        // no state.
        player.Play("App China - Page 9 - idle_glow (camera+sunglasses)");
        Engine.Frame();
        Assert.True(button.interactable);
        player.Play("App China - Page 9 - idle (camera+suglasses)");
        Engine.Run(0.55f);
        Assert.Equal("show", State(effect));
        Engine.Run(0.8f);
        Assert.Equal("show", State(girlPhoto));
        Assert.Null(State(boyPhoto));
        Engine.Run(1.2f);
        Assert.True(Glows(next));

        // With an argument of 2, the caterpillar's speed is expected to be 2.8, and to return to 1
        // after just over 2 seconds.
        page.CaterpillarInteraction(2);
        Assert.Equal(2.8f, caterpillar.speed);
        Engine.Run(2.05f);
        Assert.Equal(1, caterpillar.speed);
    }

    [Fact]
    public void PageTenPlaysTheInstrumentFliesTheDragonAndTurnsTheMusician()
    {
        Animator player = null, bigPanda = null, smallPanda = null, listenerR = null, listenerGlow = null, dancer = null, next = null;
        InteractionsPage10 page = null;
        InstrumentPlayer boy = null;
        Button dragonButton = null, pandaButton = null;
        GameObject fireworks = null;
        P10Dragon dragon = null;
        AudioSource music = null;
        AudioClip note1 = Clip("note1", 1), note2 = Clip("note2", 1);
        Engine.Load(() =>
        {
            Settings(girl: true);
            next = PageUI();
            MainCamera();
            player = Walker(-6, -4);
            player.GetComponent<AudioSource>().clip = Clip("wow");
            music = Go("Music").AddComponent<AudioSource>();
            music.clip = Clip("music", 60);
            // The music source is only allowed in the "Main" scene. It is expected silent at the
            // first frame and playing after the dragon click.
            Add<PersistentAudioSource>(music.gameObject, "allowedScenes", new List<string> { "Main" });

            bigPanda = Go("Big panda").AddComponent<Animator>();
            smallPanda = Go("Small panda").AddComponent<Animator>();
            var pandas = Add<P10PandasControl>(Go("Pandas"), "bigPandaAnimator", bigPanda, "smallPandasAnimators", new List<Animator> { smallPanda });
            listenerR = Go("Listener").AddComponent<Animator>();
            listenerR.gameObject.AddComponent<GlowSprite>();
            listenerGlow = Go("Listener glow", 0, 0, listenerR.transform).AddComponent<Animator>();

            // Each musician has a 2 by 2 collider centred at the origin, so taps at x -0.5 and x
            // 0.5 both hit it. The musicians share the pandas and listenerR as their listeners.
            InstrumentPlayer Musician(string name)
            {
                var go = Go(name, 0, 0);
                go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                go.AddComponent<AudioSource>();
                go.AddComponent<Animator>();
                Go("Notes", 0, 0, go.transform).AddComponent<ParticleSystem>();
                return Add<InstrumentPlayer>(go, "audioClips", new List<AudioClip> { note1, note2 }, "listenerL", pandas, "listenerR", listenerR);
            }
            boy = Musician("Boy musician");
            var girl = Musician("Girl musician");
            girl.gameObject.SetActive(false);

            var dragonGo = Go("Dragon");
            var path = Go("Path").AddComponent<SplineContainer>();
            path.Spline.Add(new BezierKnot(new Vector3(0, 5, 0)));
            path.Spline.Add(new BezierKnot(new Vector3(10, 5, 0)));
            var fly = dragonGo.AddComponent<SplineAnimate>();
            fly.Container = path;
            fly.PlayOnAwake = false;
            var fire = Go("Fire", 0, 0, dragonGo.transform).AddComponent<Animator>();
            Add<Fireball>(fire.gameObject, "fireball", fire);
            dragon = Add<P10Dragon>(dragonGo, "dragon", dragonGo.AddComponent<Animator>());

            dancer = Go("Dancer").AddComponent<Animator>();
            // Equal minimum and maximum delays make the random delay a fixed 1 second.
            Add<AnimationRandomDelay>(dancer.gameObject, "minDelaySeconds", 1f, "maxDelaySeconds", 1f, "animationTrigger", "yawn");
            fireworks = Go("Fireworks");
            fireworks.SetActive(false);
            dragonButton = Disabled("Dragon button");
            pandaButton = Disabled("Panda button");
            page = Add<InteractionsPage10>(Go("Page"), "dragonButton", dragonButton, "characters", new List<Animator> { dancer },
                "instrumentButton", Disabled("Instrument button"), "instrumentBoy", boy, "instrumentGirl", girl,
                "pandaButton", pandaButton, "fireworks", fireworks);
        });
        Engine.Frame();
        Assert.Equal("App China - Page 10 Idle", State(dragon));
        Assert.Equal("playInstrument", State(boy));
        Assert.False(music.isPlaying);
        Assert.True(listenerR.GetBool("dance"));
        Engine.Run(0.55f);
        Assert.True(bigPanda.GetBool("peek") && smallPanda.GetBool("peek"));
        Assert.True(pandaButton.interactable);
        Engine.Run(0.5f);
        Assert.Equal(new[] { note1, note2 }, Played(boy));
        Assert.Equal("glow", State(dragon));
        Assert.True(dragonButton.interactable);

        // A tap left of the centre is expected to turn the boy to x scale -1, make the big panda
        // dance and stop listenerR dancing while its glow shows. A tap right of the centre
        // reverses all of these.
        Engine.Tap(Camera.main.WorldToScreenPoint(new Vector3(-0.5f, 0)));
        Engine.Run(0.1f);
        Assert.Equal(-1, boy.transform.localScale.x);
        Assert.True(bigPanda.GetBool("dance"));
        Assert.False(listenerR.GetBool("dance"));
        Assert.True(Glows(listenerGlow));
        Engine.Tap(Camera.main.WorldToScreenPoint(new Vector3(0.5f, 0)));
        Engine.Run(0.1f);
        Assert.Equal(1, boy.transform.localScale.x);
        Assert.False(bigPanda.GetBool("dance"));
        Assert.False(Glows(listenerGlow));

        // The dragon click is expected to make the dragon fly, stop the boy playing, show the
        // fireworks, start the music, and set the dancer and small panda dancing.
        page.DragonClick();
        Assert.Equal("fly", State(dragon));
        Assert.False(boy.IsPlaying());
        Assert.True(fireworks.activeSelf && music.isPlaying);
        Assert.Equal("dance", State(dancer));
        Assert.True(smallPanda.GetBool("dance"));
        Engine.Run(1);
        Assert.Equal("fireworks", State(player));
        Assert.Equal("dance", State(dancer));
        Assert.True(dragon.transform.position.x > 0);
        // The panda click is expected to make the big panda jump and the small panda hide. The
        // next-page UI glows about 2 seconds later.
        page.PandaClick();
        Assert.True(bigPanda.GetBool("jump") && smallPanda.GetBool("hide"));
        Engine.Run(2.05f);
        Assert.True(Glows(next));
    }

    [Theory]
    [InlineData(true, "girl")]
    [InlineData(false, "boy")]
    public void PageElevenShowsThePhotosForTheGenderAndGlowsBeforeTheNarrationEnds(bool girl, string photos)
    {
        Animator photo = null, next = null;
        AudioClip girlSound = Clip("girl"), boySound = Clip("boy");
        Engine.Load(() =>
        {
            Settings(girl);
            next = PageUI();
            // The narration clip lasts 5 seconds. The next-page glow is expected between 3.45 and
            // 3.55 seconds, before it ends.
            Add<Audio>(Go("Narration"), "narrationPT", Clip("narration", 5));
            photo = Go("Photos").AddComponent<Animator>();
            photo.gameObject.AddComponent<AudioSource>();
            Add<InteractionsPage11>(Go("Page"), "photosAnimator", photo, "photosAudioGirl", girlSound, "photosAudioBoy", boySound);
        });
        Engine.Run(3.45f);
        Assert.Equal(photos, State(photo));
        Assert.Equal(girl ? girlSound : boySound, Assert.Single(Played(photo)));
        Assert.False(Glows(next));
        Engine.Run(0.1f);
        Assert.True(Glows(next));
    }

    [Theory]
    [InlineData(GameManager.Language.Portuguese, "endPT")]
    [InlineData(GameManager.Language.English, "endEN")]
    public void TheEndPlaysTheEndingForTheLanguage(GameManager.Language language, string ending)
    {
        Animator end = null, next = null;
        Engine.Load(() =>
        {
            Settings(false, language);
            next = PageUI();
            var go = Go("The end");
            Source(go, Clip("elephant"));
            end = go.AddComponent<Animator>();
            Add<TheEnd>(go, "animator", end);
        });
        // At 3.95 seconds the ending state for the chosen language is playing and one clip has
        // played. The next-page glow follows before 4.05 seconds.
        Engine.Run(3.95f);
        Assert.Equal(ending, State(end));
        Assert.Single(Played(end));
        Assert.False(Glows(next));
        Engine.Run(0.1f);
        Assert.True(Glows(next));
    }

    [Fact]
    public void FadingFollowsTheNarrationAndTheirOwnDelays()
    {
        SpriteRenderer sprite = null, alone = null;
        Text text = null;
        Image image = null;
        Animator next = null;
        Engine.Load(() =>
        {
            Settings();
            next = PageUI();
            Add<Audio>(Go("Narration"), "narrationPT", Clip("narration", 3));
            sprite = Go("Sprite").AddComponent<SpriteRenderer>();
            text = Go("Text").AddComponent<Text>();
            image = Go("Image").AddComponent<Image>();
            alone = Go("Alone").AddComponent<SpriteRenderer>();
            // The alone sprite fades on its own: it is expected at alpha 0.5 after 1 second and at
            // 0 by 5.5 seconds. At 5.5 seconds, after the 3 second narration and the 2 second
            // audioEndDelay, the audio-linked sprite and text are expected mid-fade at 0.5, with
            // glowAfterFade making the next UI glow. The image is expected to reach 0 by 6.1
            // seconds.
            Add<FadeController>(Go("Fade"), "audioFadeObjects", new List<GameObject> { sprite.gameObject, text.gameObject, image.gameObject },
                "audioEndDelay", 2f, "glowAfterFade", true,
                "independentFadeObjects", new List<GOValuePair> { new GOValuePair { obj = alone.gameObject, value = 0.5f } });
        });
        Engine.Run(1);
        Assert.Equal(0.5f, alone.color.a, 1);
        Engine.Run(4.5f);
        Assert.Equal(0, alone.color.a);
        Assert.Equal(0.5f, sprite.color.a, 1);
        Assert.Equal(0.5f, text.color.a, 1);
        Assert.True(Glows(next));
        Engine.Run(0.6f);
        Assert.Equal(0, image.color.a);
    }
}
