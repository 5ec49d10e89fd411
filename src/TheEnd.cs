/*
 * Picks the ending animation by language, plays this object's AudioSource after elephantSoundDelay
 * seconds and hands secondsUntilGlow to the UI glow.
 */
using UnityEngine;

public class TheEnd : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private float secondsUntilGlow = 4.0f;

    [SerializeField]
    private float elephantSoundDelay = 3.0f;

    private UI ui;

    private void Start()
    {
        GameManager gm = FindObjectOfType<GameManager>();
        ui = FindObjectOfType<UI>();

        // Portuguese plays the PT ending; every other language plays EN.
        string trigger = gm.language == GameManager.Language.Portuguese ? "endPT" : "endEN";
        animator.SetTrigger(trigger);
        // PlayDelayed counts the delay in seconds from this Start call, 3 by default.
        GetComponent<AudioSource>().PlayDelayed(elephantSoundDelay);

        ui.StartGlow(secondsUntilGlow);
    }
}
