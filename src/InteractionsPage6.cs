/*
 * Chains the tea-table clicks. Each click plays that object's click trigger, then after a delay
 * prepares the next step: spoon → teapot glow after teapotGlowDelay, teapot → teacup fill after
 * teacupFillDelay, and teacup → cupRemove after holdCupDelay. The teacup click also makes the
 * player drink. If an InteractionSequencer sits on the same object, it is started at Start.
 */
using System.Collections;
using UnityEngine;

public class InteractionsPage6 : MonoBehaviour
{
    [Header("Spoon")]
    [SerializeField] private Animator spoonAnimator;

    [Header("Teapot")]
    [SerializeField] private Animator teapotAnimator;
    [SerializeField] private float teapotGlowDelay;

    [Header("Teacup")]
    [SerializeField] private Animator teacupAnimator;
    [SerializeField] private float teacupFillDelay;
    [SerializeField] private float holdCupDelay;

    // General stuff
    private GameManager gm;
    private Animator playerAnimator;
    private InteractionSequencer sequencer;

    private void Awake()
    {
        // gm is found in Awake so that Start can already read gm.player.
        gm = FindObjectOfType<GameManager>();
        sequencer = GetComponent<InteractionSequencer>();
    }

    void Start()
    {
        playerAnimator = gm.player.GetComponent<Animator>();
        // The sequencer is optional; without one, only the click handlers drive this page.
        if (sequencer != null)
        {
            sequencer.StartInteractionSequence();
        }
    }

    public void ClickSpoon()
    {
        spoonAnimator.SetTrigger("click");
        StartCoroutine(Spoon());
    }

    public void ClickTeapot()
    {
        teapotAnimator.SetTrigger("click");
        StartCoroutine(Teapot());
    }

    public void ClickTeacup()
    {
        teacupAnimator.SetTrigger("click");
        playerAnimator.SetTrigger("drink");
        StartCoroutine(Teacup());
    }

    private IEnumerator Spoon()
    {
        yield return new WaitForSeconds(teapotGlowDelay);
        teapotAnimator.SetTrigger("glow");
    }

    private IEnumerator Teapot()
    {
        yield return new WaitForSeconds(teacupFillDelay);
        teacupAnimator.SetTrigger("fill");
    }

    private IEnumerator Teacup()
    {
        yield return new WaitForSeconds(holdCupDelay);
        teacupAnimator.SetTrigger("cupRemove");
    }
}
