/*
 * Runs the page's sequence. The chosen musician plays, the pandas peek after a delay, and the
 * dragon glows and its button unlocks once the player stops walking. A dragon click stops the
 * musician, restarts the persistent music, shows fireworks, makes the characters and pandas dance
 * and triggers the player's reaction after playerReactionDelay. Panda and dragon clicks share one
 * counter, and the UI glow starts when it reaches two.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class InteractionsPage10 : MonoBehaviour
{
    [SerializeField]
    private Button dragonButton;

    [SerializeField]
    private List<Animator> characters;

    [SerializeField]
    private float pandaPeekDelay = .5f;

    [Header("Characters around instrument")]
    [SerializeField]
    private Button instrumentButton;
    [SerializeField]
    private InstrumentPlayer instrumentBoy;
    [SerializeField]
    private InstrumentPlayer instrumentGirl;

    [Header("Panda")]
    [SerializeField]
    private Button pandaButton;

    [SerializeField]
    private GameObject fireworks;
    [Header("Fireworks")]
    [SerializeField]
    private float playerReactionDelay = .95f;

    private GameManager gm;
    private UI ui;

    private InstrumentPlayer instrumentPlayer;

    private Animator playerAnimator;
    private MoveToPosition playerMovement;

    private P10PandasControl pandas;
    private P10Dragon dragon;
    
    private AudioSource music;

    /// <summary>
    /// Counts panda and dragon clicks together; GlowIfDone fires only on the exact value 2, so
    /// later clicks do not restart the UI glow.
    /// </summary>
    private int clicks;

    private void Awake()
    {
        pandas = FindObjectOfType<P10PandasControl>();
        dragon = FindObjectOfType<P10Dragon>();
    }

    private void Start()
    {
        ui = FindObjectOfType<UI>();
        gm = FindObjectOfType<GameManager>();

        playerAnimator = gm.player.GetComponent<Animator>();

        dragon.Idle();
        playerMovement = gm.player.GetComponent<MoveToPosition>();
        playerMovement.OnStoppedWalking += DragonGlow;

        // The musician is the friend of the other gender: gender true (a girl player) picks the boy.
        instrumentPlayer = gm.gender ? instrumentBoy : instrumentGirl;
        instrumentPlayer.StartPlaying(true);

        StartCoroutine(PandaStartPeeking(pandaPeekDelay));

        music = PersistentAudioSource.Instance.GetComponent<AudioSource>();
        // The persistent music is silenced while the instrument plays and resumes in
        // ActivateFireworks.
        music.Stop();
    }

    private void OnDestroy() 
    {
        // Unsubscribes so the player's MoveToPosition no longer calls DragonGlow after this
        // component is destroyed.
        playerMovement.OnStoppedWalking -= DragonGlow;
    }

    private void DragonGlow()
    {
        dragon.Glow();
        // The dragon button becomes clickable only from here, after the player stops walking.
        dragonButton.interactable = true;
    }

    public void PandaClick()
    {
        pandas.Click();
        GlowIfDone(++clicks);
    }

    public void DragonClick()
    {
        dragon.Fly();
        instrumentPlayer.StopPlaying();

        ActivateFireworks();
        GlowIfDone(++clicks);
    }

    private void ActivateFireworks()
    {
        music.Play();

        fireworks.SetActive(true);
        CharactersDance(characters);
        pandas.Dance(true);

        StartCoroutine(PlayerFireworkReaction(playerReactionDelay));
    }

    private IEnumerator PlayerFireworkReaction(float delay)
    {
        // With the default delay of .95, the player's fireworks trigger and sound start just under
        // a second after the dragon click.
        yield return new WaitForSeconds(delay);

        playerAnimator.SetTrigger("fireworks");
        playerAnimator.GetComponent<AudioSource>().Play();
    }

    private IEnumerator PandaStartPeeking(float delay)
    {
        yield return new WaitForSeconds(delay);

        pandas.Peek(true);
        // The panda button is enabled only once the pandas are visibly peeking.
        pandaButton.interactable = true;
    }

    private void PandaStopPeeking()
    {
        pandas.Peek(false);
        pandaButton.interactable = false;
    }

    private void CharactersDance(List<Animator> characterAnimators)
    {
        foreach (Animator animator in characterAnimators)
        {
            if (animator.TryGetComponent<AnimationRandomDelay>(out var delay))
            {
                delay.StopAnimation();
            }
            
            animator.SetTrigger("dance");
        }
    }

    private void GlowIfDone(int numClicks)
    {
        if (numClicks == 2)
        {
            ui.StartGlow(2.0f);
        }
    }
}
