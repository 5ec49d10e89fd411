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

        // Language 1 plays the PT ending; every other value plays EN.
        string trigger = gm.language == 1 ? "endPT" : "endEN";
        animator.SetTrigger(trigger);
        // The elephant sound is scheduled on this object's AudioSource, independent of the glow
        // timer.
        GetComponent<AudioSource>().PlayDelayed(elephantSoundDelay);

        ui.StartGlow(secondsUntilGlow);
    }
}
