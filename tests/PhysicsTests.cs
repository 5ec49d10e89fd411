/*
 * Drives physics scenes through simulated time. They cover a runner round (jumping, losing,
 * restarting, winning), a chase around a jump zone, and a level end that reacts to the player
 * only. BuildRound lays out the round at fixed positions and keeps references in fields for the
 * round tests; the other tests build their own objects. Engine.Run advances time, and KeyDown,
 * KeyUp and Tap feed input between runs.
 */
using Spine.Unity.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhysicsTests : Host
{
    private Movement player;
    private Animator mom, baby;
    private MinigameController controller;
    private GameObject gameOver, hand, shadow;
    private Button restart;
    private Image progress;
    private SpriteRenderer front;
    private Renderer bush;
    private AudioSource music;

    private static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false, int layer = 0)
    {
        var go = Go(name, x, y);
        go.layer = layer;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return go;
    }

    private static Movement Runner(string name, float x, float speedIncrease)
    {
        // Runners are 1 x 1 boxes at y = 0, so each rests on the ground's top edge at y = -0.5.
        var go = Box(name, x, 0, 1, 1);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<MaterialReplacement>();
        return Add<Movement>(go, "speedIncrease", speedIncrease);
    }

    /// <summary>The round as its scene holds it; an optional wall holds the player back.</summary>
    private void BuildRound(bool wall = false)
    {
        Engine.Layers[8] = "Ground";
        Engine.Load(() =>
        {
            // Ground is 200 wide, centred at x = 50, and covers x = -50 to 150 on the layer named
            // Ground. Its extra trigger reaches 0.1 above the solid top. The level end is at x =
            // 30, and the optional wall at x = 10 blocks the player.
            var ground = Box("Ground", 50, -1, 200, 1, false, 8);
            var groundTrigger = ground.AddComponent<BoxCollider2D>();
            groundTrigger.size = new Vector2(200, 1.2f);
            groundTrigger.isTrigger = true;
            if (wall) Box("Wall", 10, 2, 1, 5);
            Box("LevelEnd", 30, 0, 1, 10, true).AddComponent<LevelEnd>();
            // The bush at x = 5 starts at sorting order 1 and should be at 5 once the player has
            // passed it.
            bush = Add<ChangeSortOrder>(Box("Bush", 5, 0, 1, 3, true), "startOrder", 1, "switchedOrder", 5)
                .gameObject.AddComponent<SpriteRenderer>();
            bush.sortingOrder = 1;
            Engine.Set(bush.GetComponent<ChangeSortOrder>(), "rend", bush);

            player = Runner("Player", 0, 0.2f);
            player.tag = "Player";
            // Mom and baby wait beyond the level end at x = 40 and 41. The ending brings the
            // player to the meeting point at x = 38.
            mom = Runner("Mom", 40, 0.2f).GetComponent<Animator>();
            baby = Runner("Baby", 41, 0.2f).GetComponent<Animator>();
            shadow = Go("Shadow", 0, -0.5f);
            Add<ShadowScale>(shadow, "player", player.transform);

            Add<CameraMovement>(MainCamera(0, 0, true).gameObject, "playerMov", player);
            front = Go("Front").AddComponent<SpriteRenderer>();
            front.sprite = Sprite("front", 40);
            Add<EdgeParallax>(front.gameObject, "frontSprite", front);

            gameOver = Go("Game over");
            hand = Go("Hand");
            restart = Go("Restart").AddComponent<Button>();
            progress = Go("Progress").AddComponent<Image>();
            Go("Progress bg", 0, 0, progress.transform).AddComponent<Image>();
            Add<MinigameUI>(Go("UI"), "gameOverPanel", gameOver, "restartBtn", restart, "hand", hand, "progressBar", progress);

            var round = Go("Round");
            music = round.AddComponent<AudioSource>();
            music.clip = Clip("music", 100);
            Add<MinigameEnding>(round, "meetingPos", Go("Meeting", 38).transform,
                "player", player.GetComponent<Animator>(), "pandamom", mom, "pandababy", baby);
            controller = Add<MinigameController>(round, "music", music, "player", player.gameObject);
        });
    }

    [Fact]
    public void ThePlayerSpeedsUpJumpsFromTheGroundAndTheBarAndBackgroundFollow()
    {
        BuildRound();
        Engine.Run(1);
        float speed = player.speed;
        // After one second the speed is above 5.1 and the player is past x = 4. The hand hint
        // stays shown until the first jump.
        Assert.True(speed > 5.1f);
        Assert.True(player.transform.position.x > 4);
        Assert.True(hand.activeSelf);
        // Holding space for 0.2 s starts a jump, hides the hand and shrinks the shadow as the
        // player rises.
        Engine.KeyDown(KeyCode.Space);
        Engine.Run(0.2f);
        Engine.KeyUp(KeyCode.Space);
        Assert.True(player.GetComponent<Animator>().GetBool("isJumping"));
        Assert.False(hand.activeSelf);
        Assert.True(shadow.transform.localScale.x < 1);
        float height = player.transform.position.y;
        // A mid-air tap must not lift the player more than 0.5 higher in 0.1 s, so no second jump
        // starts.
        Engine.Tap(Vector3.zero);
        Engine.Run(0.1f);
        Assert.True(player.transform.position.y < height + 0.5f);
        Engine.Run(1.5f);
        Assert.False(player.GetComponent<Animator>().GetBool("isJumping"));
        Assert.Equal(1, shadow.transform.localScale.x, 2);
        // By now the player has landed: the flag is cleared, the shadow is back to scale 1 and the
        // speed has grown. The bush has also been resorted.
        Assert.True(player.speed > speed);
        Assert.Equal(5, bush.sortingOrder);

        float t = controller.levelProgression;
        // Progress is x over the level end's 30, so x = 12 gives 0.4, and the front sprite's alpha
        // is 1 - progress.
        Assert.Equal((player.transform.position.x) / 30, t, 1);
        Assert.Equal(t, progress.fillAmount);
        Assert.Equal(1 - t, front.color.a, 3);
        // The front sprite starts with its left edge on the camera's and scrolls 40 - 17.8 - 2 units over the level.
        Assert.Equal(Camera.main.transform.position.x - 8.89f + 20 - t * 20.22f, front.transform.position.x, 1);
    }

    [Fact]
    public void APlayerLeftBehindLosesAndRestartPutsTheRoundBack()
    {
        // The wall holds the player back, so within 6 s the round is lost: game over shows, the
        // music stops and the speed is 0.
        BuildRound(wall: true);
        Engine.Run(6);
        Assert.True(gameOver.activeSelf);
        Assert.False(music.isPlaying);
        Assert.Equal(0, player.speed);

        // RestartGame puts the camera and player back at x = 0 before any frame runs, and half a
        // second later the round is running again.
        controller.RestartGame();
        Assert.Equal(0, Camera.main.transform.position.x);
        Assert.Equal(0, player.transform.position.x);
        Engine.Run(0.5f);
        Assert.False(gameOver.activeSelf);
        Assert.True(music.isPlaying);
        Assert.True(player.speed >= 5);
        Assert.True(player.transform.position.x > 2);
    }

    [Fact]
    public void ReachingTheLevelEndWinsAndTheFamilyDancesAndWalksOff()
    {
        BuildRound();
        // Within 7.5 s the player passes x = 30 and dances with mom at the meeting point, x = 38
        // to the nearest unit. Space is then ignored.
        Engine.Run(7.5f);
        Assert.Equal("dance", State(player));
        Assert.Equal("dance", State(mom));
        Assert.Equal(38, player.transform.position.x, 0);
        Engine.KeyDown(KeyCode.Space);
        Engine.Run(2.5f);
        Assert.False(player.GetComponent<Animator>().GetBool("isJumping"));
        // Mom's material is replaced and her x scale turns negative. The baby first runs backward,
        // then forward at mom's speed. Later the restart button shows and the player stops, with
        // no game over.
        Assert.True(mom.GetComponent<MaterialReplacement>().replacementEnabled);
        Assert.Equal(-1, mom.transform.localScale.x);
        Assert.True(baby.GetComponent<Movement>().speed < 0);
        Engine.Run(2);
        Assert.True(baby.GetComponent<Movement>().speed > 0);
        Assert.Equal(mom.GetComponent<Movement>().speed, baby.GetComponent<Movement>().speed, 3);
        Assert.False(restart.gameObject.activeSelf);
        Engine.Run(5);
        Assert.True(restart.gameObject.activeSelf);
        Engine.Run(6.5f);
        float x = player.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x, player.transform.position.x);
        Assert.False(gameOver.activeSelf);
    }

    [Fact]
    public void TheChaseRunsJumpsAndKeepsItsDistance()
    {
        // The ground is on the layer named WalkingSurface. The jump zone is a trigger at x = 12
        // tagged jump.
        Engine.Layers[9] = "WalkingSurface";
        Animator playerAnim = null, monsterAnim = null;
        P5AntagonistMovement monster = null;
        BoxCollider2D zone = null;
        var jumpAudio = Clip("jump");
        Engine.Load(() =>
        {
            Settings();
            MainCamera();
            Box("Ground", 50, -1, 200, 1, false, 9);
            zone = Box("Jump zone", 12, 0, 1, 3, true).GetComponent<BoxCollider2D>();
            zone.tag = "jump";
            playerAnim = Player("Player", 0);
            playerAnim.gameObject.AddComponent<BoxCollider2D>();
            playerAnim.gameObject.AddComponent<Rigidbody2D>();
            Add<MoveToPosition>(playerAnim.gameObject, "finalX", Go("Player target", 3).transform);
            Add<P5PlayerMovement>(playerAnim.gameObject, "runSpeed", 250f, "jumpSpeed", 7f, "glowDelay", 1f, "jumpAudio", jumpAudio);

            var antagonist = Box("Monster", -6, 0, 1, 1);
            antagonist.AddComponent<Rigidbody2D>();
            antagonist.AddComponent<AudioSource>().clip = Clip("roar");
            monsterAnim = antagonist.AddComponent<Animator>();
            Add<MoveToPosition>(antagonist, "finalX", Go("Monster target", -3).transform);
            monster = Add<P5AntagonistMovement>(antagonist, "runSpeed", 300f, "jumpSpeed", new[] { 6f, 8f }, "minDistanceToPlayer", 4f);
            Add<InteractionsPage5>(Go("Page"), "antagonist", antagonist, "antagonistActivationDelay", 1f,
                "antagonistAudioDelay", 0.5f, "playerReactionDelay", 0.5f);
        });
        // The monster must be inactive after the first frame and active after 1.1 s, just past
        // antagonistActivationDelay.
        Engine.Frame();
        Assert.False(monster.gameObject.activeSelf);
        Engine.Run(1.1f);
        Assert.True(monster.gameObject.activeSelf);
        // The monster attacks, the player is spooked with its source at volume 0.8, and the
        // monster's source has played.
        Engine.Run(1.5f);
        Assert.Equal("attack", State(monster));
        Assert.True(playerAnim.GetBool("spook"));
        Assert.Equal(0.8f, playerAnim.GetComponent<AudioSource>().volume, 3);
        Assert.True(Played(monster).Count > 0);

        // Forcing the monster's animator to idle ends the attack. The player then glows near x =
        // 11, before the zone, while staying at least 3.9 ahead of the monster, near
        // minDistanceToPlayer.
        monsterAnim.Play("idle");
        Engine.Run(2.5f);
        Assert.Equal("glow", State(playerAnim));
        Assert.Equal(11, playerAnim.transform.position.x, 0);
        Assert.True(playerAnim.transform.position.x - monster.transform.position.x >= 3.9f);

        // A tap starts the jump with jumpAudio. Three seconds on, the player is past x = 16, the
        // zone collider is off and the monster counts one obstacle passed.
        Engine.Tap(Vector3.zero);
        Engine.Run(0.1f);
        Assert.Equal("jump", State(playerAnim));
        Assert.Contains(jumpAudio, Played(playerAnim));
        Engine.Run(3);
        Assert.True(playerAnim.transform.position.x > 16);
        Assert.False(zone.enabled);
        Assert.Equal(1, GetObstaclesPassed(monster));
    }

    /// <summary>
    /// Reads the private obstaclesPassed field by reflection. If the field is renamed, GetField
    /// returns null and GetValue throws.
    /// </summary>
    private static int GetObstaclesPassed(P5AntagonistMovement m) =>
        (int)typeof(P5AntagonistMovement).GetField("obstaclesPassed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m);

    [Fact]
    public void TheLevelEndGlowsThePageForThePlayerOnly()
    {
        Animator next = null;
        Engine.Load(() =>
        {
            next = PageUI();
            Add<LevelEndTrigger>(Box("End", 3, 0, 1, 5, true), "secondsUntilGlow", 0.5f);
            Box("Ball", 0, 0, 1, 1).AddComponent<Rigidbody2D>().gravityScale = 0;
            Player("Player", -3).gameObject.AddComponent<BoxCollider2D>().gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        });
        Engine.Frame();
        // The player starts at x = -3 with speed 6. Its right edge meets the trigger's left edge
        // (2.5) after about 0.83 s, so the glow is due near 1.33 s. The ball, sent off at 0.3 s,
        // enters near 0.63 s and would glow by 1.13 s. No glow at 1.3 s therefore means only the
        // player counts.
        GameObject.FindWithTag("Player").GetComponent<Rigidbody2D>().velocity = new Vector2(6, 0);
        Engine.Run(0.3f);
        var ball = System.Array.Find(Object.FindObjectsOfType<Rigidbody2D>(), r => r.name == "Ball");
        ball.velocity = new Vector2(6, 0);
        Engine.Run(1);
        Assert.False(Glows(next));
        Engine.Run(1);
        Assert.True(Glows(next));
    }
}
