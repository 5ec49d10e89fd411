/*
 * Runs a page's photo sequence: it waits for the player's Animator to reach the glowing idle
 * state, enables the character button, then waits for the plain idle state before starting the
 * polaroid animation and the UI glow. A separate coroutine speeds the caterpillar up for a given
 * time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InteractionsPage9 : MonoBehaviour
{
    [SerializeField]
    private Button charButton;
    [SerializeField]
    private Polaroid polaroid;
    [SerializeField]
    private float secondsUntilUIGlow = 2.5f; 
    [SerializeField]
    private Animator caterpillar;

    private GameManager gm;
    private UI ui;

    private Animator playerAnimator;

    private int idleGlowAnimHash = Animator.StringToHash("App China - Page 9 - idle_glow (camera+sunglasses)");
    private int idleAnimHash = Animator.StringToHash("App China - Page 9 - idle (camera+suglasses)");

    private void Awake()
    {
        ui = FindObjectOfType<UI>();
    }

    private void Start()
    {
        ui = FindObjectOfType<UI>();
        playerAnimator = FindObjectOfType<GameManager>().player.GetComponent<Animator>();
        StartCoroutine(TakePhotoAnimation());
    }

    /// <summary>
    /// Polls layer 0 once per frame, so the photo starts only after glow idle and then plain idle
    /// are reached in that order; if either state never appears, the coroutine never finishes.
    /// </summary>
    private IEnumerator TakePhotoAnimation()
    {
        while (playerAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != idleGlowAnimHash)
        {
            yield return null;
        }
        charButton.interactable = true;
        while (playerAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != idleAnimHash)
        {
            yield return null;
        }
        StartCoroutine(polaroid.PolaroidAnimation());
        ui.StartGlow(secondsUntilUIGlow);
    }

    public void CaterpillarInteraction(float duration)
    {
        StartCoroutine(ChangeCaterpillarSpeed(duration));
    }

    /// <summary>
    /// Example: a duration of 3 plays the caterpillar at 2.8 times speed for three seconds, then
    /// sets speed back to 1.
    /// </summary>
    private IEnumerator ChangeCaterpillarSpeed(float duration)
    {
        caterpillar.speed = 2.8f;
        yield return new WaitForSeconds(duration);
        caterpillar.speed = 1f;
    }
}
