/*
 * Runs a click interaction between the player, the friend and a panda. When the player stops
 * walking, the player and the panda both get a glow trigger. Every frame, each button is
 * interactable only while its animator's layer 0 is in a glow-tagged state or the idle state. Each
 * player click plays kungfu on the player and the friend; the bowSeqNum-th click ends the sequence
 * with a panda bow and a UI glow, and later clicks start a chain of three rolls. A panda click
 * starts one roll, which Update moves out and back through three lerp legs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InteractionsPage4 : MonoBehaviour
{
    [Header("Panda")]
    [SerializeField] private Animator pandaAnimator;
    [SerializeField] private Button pandaButton;
    [SerializeField] private Transform pandaLeftTransform;
    [SerializeField] private Transform pandaRightTransform;
    [SerializeField] private AudioClip rollAudio;
    [SerializeField] private float rollDuration = 2f;
    /// <summary>
    /// Click count that ends the sequence. With the default 3, the first two clicks only play
    /// kungfu, the third makes the panda bow, and the fourth and later start rolls.
    /// </summary>
    [SerializeField] private int bowSeqNum = 3;

    [Header("Player")]
    [SerializeField] private Button charButton;

    [Header("Friend")]
    [SerializeField] private Animator girlAnimator;
    [SerializeField] private Animator boyAnimator;

    private GameManager gm;
    private UI ui;
    private Animator playerAnimator;
    private Animator friendAnimator;
    private MoveToPosition playerMovement;

    /// <summary>
    /// Counts every player click and is never reset, so only the click equal to bowSeqNum takes the
    /// bow branch.
    /// </summary>
    private int playerClicks;
    /// <summary>
    /// Once set, every finished roll is followed by PandaWait, which either starts the next roll or
    /// makes the panda bow.
    /// </summary>
    private bool sequenceEnded;

    private int idleAnimHash = Animator.StringToHash("idle");
    private int glowTagHash = Animator.StringToHash("glow");

    // Roll parameters
    private GameObject panda;
    private Vector3 pandaStartPos;
    private Vector3 pandaLeftPos;
    private Vector3 pandaRightPos;
    private bool isPandaRolling;

    /// <summary>
    /// rollPhase picks the leg (0 to 2); currPhaseTime is time spent in that leg; currRollTime is
    /// time in the whole roll; currRolls is how many rolls remain in a chain.
    /// </summary>
    private int rollPhase;
    private float currPhaseTime;
    private float currRollTime;
    private int currRolls;

    // Audio playback
    private AudioCustomPlayback pandaAudio;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        ui = FindObjectOfType<UI>();
        playerAnimator = gm.player.GetComponent<Animator>();
        playerAnimator.SetBool("isPlayer", true);
        friendAnimator = gm.gender ? boyAnimator : girlAnimator;
        playerMovement = gm.player.GetComponent<MoveToPosition>();
        // The glow starts when the player arrives; the handler is removed again in OnDestroy.
        playerMovement.OnStoppedWalking += EnableInteractions;

        panda = pandaAnimator.gameObject;
        pandaStartPos = panda.transform.position;
        pandaLeftPos = pandaLeftTransform.position;
        pandaRightPos = pandaRightTransform.position;
        pandaAudio = panda.GetComponent<AudioCustomPlayback>();
    }

    void OnDestroy()
    {
        playerMovement.OnStoppedWalking -= EnableInteractions;
    }

    private void Update()
    {
        SetButtonsInteractivity();
        PandaRollMovement(isPandaRolling);
    }

    public void PlayerClick()
    {
        playerAnimator.SetTrigger("kungfu");
        friendAnimator.SetTrigger("kungfu");
        playerClicks++;

        if (playerClicks == bowSeqNum)
        {
            sequenceEnded = true;

            // A bow is not triggered mid-roll; the roll's end runs PandaWait instead, because
            // sequenceEnded is already set.
            if (!isPandaRolling)
            {
                pandaAnimator.SetTrigger("bow");
            }

            ui.StartGlow(1.3f);
        }
        else if (playerClicks > bowSeqNum)
        {
            isPandaRolling = true;
            // Chain of three rolls: after each roll PandaWait pre-decrements this counter, so 3→2
            // and 2→1 roll again, and 1→0 makes the panda bow.
            currRolls = 3;
            PandaRollSound();
        }
    }

    public void PandaClick()
    {
        isPandaRolling = true;
    }

    private void EnableInteractions()
    {
        playerAnimator.SetTrigger("glow");
        pandaAnimator.SetTrigger("glow");
    }

    private void SetButtonsInteractivity()
    {
        var playerInfo = playerAnimator.GetCurrentAnimatorStateInfo(0);
        var pandaInfo = pandaAnimator.GetCurrentAnimatorStateInfo(0);

        if (playerInfo.tagHash == glowTagHash || playerInfo.shortNameHash == idleAnimHash)
        {
            charButton.interactable = true;
        }
        else
        {
            charButton.interactable = false;
        }

        if (pandaInfo.tagHash == glowTagHash || pandaInfo.shortNameHash == idleAnimHash)
        {
            pandaButton.interactable = true;
        }
        else
        {
            pandaButton.interactable = false;
        }
    }

    void PandaRollMovement(bool isRolling)
    {
        if (!isRolling)
        {
            return;
        }

        currRollTime += Time.deltaTime;
        currPhaseTime += Time.deltaTime;

        Vector3 startPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;
        // The legs split rollDuration 1:2:1. With rollDuration 2 they last 0.5 s, 1 s and 0.5 s,
        // which sum to the full roll.
        float phaseDuration = rollDuration / 4;

        switch (rollPhase)
        {
            case 0:
                startPos = pandaStartPos;
                endPos = pandaLeftPos;
                break;
            case 1:
                phaseDuration = rollDuration / 4 * 2;
                startPos = pandaLeftPos;
                endPos = pandaRightPos;
                break;
            case 2:
                startPos = pandaRightPos;
                endPos = pandaStartPos;
                break;
        }

        // The clamp holds the panda at the leg's end when a frame overshoots the phase duration.
        var interpolationValue = Mathf.Clamp01(currPhaseTime / phaseDuration);
        panda.transform.position = Vector3.Lerp(startPos, endPos, interpolationValue);

        if (currPhaseTime >= phaseDuration)
        {
            // Wraps back to leg 0, so the next roll starts again from the start position.
            rollPhase = (rollPhase + 1) % 3;
            currPhaseTime = 0f;
        }

        if (currRollTime >= rollDuration)
        {
            // Snapping to the start position clears any drift left by the last lerp.
            panda.transform.position = pandaStartPos;
            isPandaRolling = false;
            currRollTime = 0f;

            if (sequenceEnded)
            {
                // Pre-decrement: the chain continues only while the remaining count is still above
                // zero after subtracting one.
                StartCoroutine(PandaWait(--currRolls > 0));
            }
        }

        // The Animator bool mirrors the flag, so the roll animation is cleared on the same frame
        // the roll ends.
        pandaAnimator.SetBool("isRolling", isPandaRolling);
    }

    private IEnumerator PandaWait(bool roll)
    {
        // A short pause between consecutive rolls, or before the final bow.
        yield return new WaitForSeconds(0.28f);
        if (roll)
        {
            isPandaRolling = true;
            PandaRollSound();
        }
        else
        {
            pandaAnimator.SetTrigger("bow");
        }
    }

    private void PandaRollSound()
    {
        pandaAudio.PlayClipWithTiming(rollAudio, 0.5f, 2.28f);
    }
}
