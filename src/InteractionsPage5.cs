/*
 * Stages the chase opening. The antagonist is hidden at Start, shown after
 * antagonistActivationDelay, and its audio plays antagonistAudioDelay later. When the antagonist's
 * walker reports that it has stopped, it attacks. After playerReactionDelay the player stops
 * walking, plays its audio and gets the spook trigger. The player's run starts once its animator
 * reaches the spook state, and the antagonist's run starts once it has left the attack state.
 */
using System.Collections;
using UnityEngine;

public class InteractionsPage5 : MonoBehaviour
{
    [SerializeField] private GameObject antagonist;

    [Header("Interaction at start")]
    [SerializeField] private float antagonistActivationDelay;
    [SerializeField] private float antagonistAudioDelay;
    [SerializeField] private float playerReactionDelay;

    private GameManager gm;
    
    private Animator antagonistAnimator;
    private MoveToPosition antagonistWalker;
    private P5AntagonistMovement antagonistMovement;
    private AudioSource antagonistAudio;
    private int spookAnimHash = Animator.StringToHash("spook");
    private int attackAnimHash = Animator.StringToHash("attack");
    
    private Animator playerAnimator;
    private MoveToPosition playerWalker;
    private P5PlayerMovement playerMovement;
    private AudioSource playerAudio;

    /// <summary>
    /// Components are fetched here rather than in Start because OnEnable, which runs right after
    /// Awake, already subscribes to antagonistWalker.
    /// </summary>
    private void Awake()
    {
        antagonistAnimator = antagonist.GetComponent<Animator>();
        antagonistWalker = antagonist.GetComponent<MoveToPosition>();
        antagonistMovement = antagonist.GetComponent<P5AntagonistMovement>();
        antagonistAudio = antagonist.GetComponent<AudioSource>();
    }

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        playerAnimator = gm.player.GetComponent<Animator>();
        playerWalker = gm.player.GetComponent<MoveToPosition>();
        playerMovement = gm.player.GetComponent<P5PlayerMovement>();
        playerAudio = gm.player.GetComponent<AudioSource>();

        // The antagonist stays hidden until the ActivateAntagonist coroutine shows it.
        antagonist.SetActive(false);
        StartCoroutine(ActivateAntagonist());
    }

    private void OnEnable()
    {
        antagonistWalker.OnStoppedWalking += StartMovementInteraction;
    }

    private void OnDisable()
    {
        antagonistWalker.OnStoppedWalking -= StartMovementInteraction;
    }

    private IEnumerator ActivateAntagonist()
    {
        yield return new WaitForSeconds(antagonistActivationDelay);
        antagonist.SetActive(true);
        yield return new WaitForSeconds(antagonistAudioDelay);
        antagonistAudio.Play();
    }

    private void StartMovementInteraction()
    {
        StartCoroutine(StartMovement());
    }

    private IEnumerator StartMovement()
    {
        antagonistAnimator.SetTrigger("attack");
        yield return new WaitForSeconds(playerReactionDelay);
        // The false argument is passed to the player's walker; the player then halts before the
        // spook reaction.
        playerWalker.StopWalking(false);
        playerAudio.Play();
        playerAnimator.SetTrigger("spook");
        // Polls once per frame, so the player starts running only after layer 0 has actually
        // entered the spook state.
        while (playerAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != spookAnimHash)
        {
            yield return null;
        }
        playerMovement.StartMovement();
        // The antagonist's run begins only when its layer 0 is no longer in the attack state.
        while (antagonistAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == attackAnimHash)
        {
            yield return null;
        }
        antagonistMovement.StartMovement();
    }
}
