/*
 * Drives the AR page's interaction scripts through simulated taps and time. Three characters typed
 * Boy, Animal and Antagonist react to one another's actions, a fan affects only what lies in its
 * cone, and a character enabled late joins the running action. ARInteraction switches between
 * bubbles and fireworks, and the menu opens a print URL and loads the next scene. The checks read
 * back animator states, audio clips, active flags and transforms after Engine has advanced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ArTests : Host
{
    /// <summary>
    /// Each character gets a collider, an inactive child effect with its own Animator, and an audio
    /// entry for every CharacterAction, with clips named like "Panda Dance". A check can then tell
    /// from the clip's name which entry was used.
    /// </summary>
    private AREntity Character(string name, string type, float x, params CharacterAction[] actions)
    {
        var go = Go(name, x);
        go.AddComponent<BoxCollider>();
        var effect = Go(name + " effect", x, 0, go.transform);
        effect.AddComponent<Animator>();
        effect.SetActive(false);
        var sounds = new List<ActionAudioMap>();
        foreach (CharacterAction a in System.Enum.GetValues(typeof(CharacterAction)))
            sounds.Add(new ActionAudioMap { action = a, clip = Clip($"{name} {a}") });
        return Add<AREntity>(go, "animator", go.AddComponent<Animator>(), "audioSource", go.AddComponent<AudioSource>(),
            "character", type, "actions", actions, "effect", effect, "actionAudioList", sounds);
    }

    private AREntity boy, panda, monster;

    /// <summary>
    /// The characters stand at x −2.5, 0 and 2.5, each with only its listed actions; boyActive lets
    /// one test start with the boy switched off.
    /// </summary>
    private void BuildPage(bool boyActive = true)
    {
        Engine.Load(() =>
        {
            new GameObject("Manager").AddComponent<ARInteractionManager>();
            MainCamera();
            boy = Character("Boy", "Boy", -2.5f, CharacterAction.Idle, CharacterAction.PlayInstrument);
            boy.gameObject.SetActive(boyActive);
            panda = Character("Panda", "Animal", 0, CharacterAction.Idle, CharacterAction.UseFan);
            monster = Character("Monster", "Antagonist", 2.5f, CharacterAction.Idle, CharacterAction.Attack, CharacterAction.RingGong);
        });
        Engine.Frame();
    }

    [Fact]
    public void TappedCharactersActAndTheOthersReactByType()
    {
        BuildPage();
        Tap(boy);
        Engine.Run(1);
        Assert.Equal("instrument", State(boy));
        Assert.True(boy.GetComponent<AudioSource>().loop);
        Assert.Equal("dance", State(panda));
        Assert.Equal("Panda Dance", panda.GetComponent<AudioSource>().clip.name);

        Tap(monster);
        Engine.Run(1);
        Assert.Equal("attack", State(monster));
        Assert.Equal("afraid", State(boy));
        Assert.Equal("attack", State(panda));

        // A second monster tap gives "spook" and turns the monster round by flipping its x scale
        // to −1, which is back to 1 a second later.
        Tap(monster);
        Engine.Run(1);
        Assert.Equal("spook", State(boy));
        Assert.Equal(-1, monster.transform.localScale.x);
        Engine.Run(1);
        Assert.Equal(1, monster.transform.localScale.x);

        Engine.Tap(new Vector3(960, 1000));
        Engine.Run(1);
        Assert.Equal("laugh", State(boy));
        Assert.Equal("zap", State(panda));
        Assert.Equal("faint", State(monster));
        // Child 0 is the panda's effect object, which must mirror the panda's state.
        Assert.Equal("zap", State(panda.transform.GetChild(0)));
    }

    [Fact]
    public void TheFanBlowsOnlyOnThoseInsideItsCone()
    {
        BuildPage();
        // At x 2 the monster is close enough to the panda at the origin to be chilled. Moved to y
        // 3 it returns to idle, and the boy at x −2.5 never gets a state.
        monster.transform.position = new Vector3(2, 0, 0);
        Tap(panda);
        Engine.Run(0.5f);
        Assert.Equal("object", State(panda));
        Assert.Equal("cold", State(monster));
        Assert.Null(State(boy));

        monster.transform.position = new Vector3(2, 3, 0);
        Engine.Run(0.5f);
        Assert.Equal("idle", State(monster));

        Tap(panda);
        Engine.Run(0.5f);
        Assert.Equal("idle", State(panda));
    }

    [Fact]
    public void ACharacterEnabledLaterCatchesUpWithTheActiveAction()
    {
        BuildPage(boyActive: false);
        Tap(monster);
        Engine.Run(0.5f);
        boy.gameObject.SetActive(true);
        Assert.Equal("afraid", State(boy));
        // No frame runs after enabling, so the state and clip must be applied on enable;
        // clip?.name makes a missing clip fail the check instead of throwing.
        Assert.Equal("Boy Afraid", boy.GetComponent<AudioSource>().clip?.name);
    }

    [Fact]
    public void ChangeAnimAndTapsSwitchFireworksAndBubbles()
    {
        ARInteraction boy = null;
        GameObject cylinder = null;
        Engine.Load(() =>
        {
            MainCamera();
            cylinder = Go("Cylinder", 0, -50);
            var character = Go("Boy");
            character.AddComponent<Animator>();
            var bubbles = Go("Bubbles");
            bubbles.AddComponent<ParticleSystem>();
            bubbles.AddComponent<AudioSource>();
            var fireworks = Go("Fireworks");
            fireworks.AddComponent<AudioSource>();
            boy = Add<ARInteraction>(character, "bubbles", bubbles, "fireworks", fireworks, "cylinder", cylinder);
        });
        Engine.Frame();

        // ChangeAnim alternates. The first call shows bubbles in "object"; the second, with a tap,
        // shows fireworks in "touch" plus a cylinder clone whose forward points towards positive
        // x.
        boy.ChangeAnim();
        Engine.Frame();
        Assert.Equal("object", State(boy));
        Assert.True(boy.bubbles.activeSelf);
        Assert.False(boy.fireworks.activeSelf);

        boy.ChangeAnim();
        Engine.Tap(new Vector3(1500, 540));
        Engine.Frame();
        Assert.Equal("touch", State(boy));
        Assert.True(boy.fireworks.activeSelf);
        Assert.False(boy.bubbles.activeSelf);
        var aimed = GameObject.FindObjectsOfType<Transform>();
        var cyl = System.Array.Find(aimed, t => t.name == "Cylinder(Clone)");
        Assert.True(cyl.forward.x > 0.1f);
        Engine.Frame();
        Engine.Frame();
        // Unity's == treats a destroyed object as null, so this checks the clone is gone within
        // two frames.
        Assert.True(cyl == null);
    }

    [Fact]
    public void MenuPrintsAndPlays()
    {
        ARMenuManager menu = null;
        Engine.Load(() => menu = Go("Menu").AddComponent<ARMenuManager>());
        menu.Print("https://example.org/print");
        Assert.Equal("https://example.org/print", Application.OpenedURLs[0]);
        menu.Play();
        Assert.Equal("Page12", SceneManager.GetActiveScene().name);
        // Loading Page12 unloads the menu's scene, so the destroyed menu compares equal to null.
        Assert.True(menu == null);
    }
}
