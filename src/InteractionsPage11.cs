/*
 * Plays the photo animation and sound for the player's gender, then waits for narration to start
 * so the UI glow can be timed to it.
 */
using System.Collections;
using UnityEngine;

public class InteractionsPage11 : MonoBehaviour
{
    [SerializeField]
    private Animator photosAnimator;

    [Header("Audio")]
    [SerializeField]
    private AudioClip photosAudioGirl;
    [SerializeField]
    private AudioClip photosAudioBoy;

    private Audio narrationAudio;
    private UI ui;

    private void Start()
    {
        GameManager gm = FindObjectOfType<GameManager>();
        narrationAudio = FindObjectOfType<Audio>();
        ui = FindObjectOfType<UI>();

        string trigger = gm.gender ? "girl" : "boy";
        photosAnimator.SetTrigger(trigger);
        photosAnimator.GetComponent<AudioSource>().PlayOneShot(gm.gender ? photosAudioGirl : photosAudioBoy);
        StartCoroutine(GlowWithAudio());
    }

    private IEnumerator GlowWithAudio()
    {
        while (narrationAudio.CurrentAudio == null)
        {
            yield return null;
        }

        // The glow gets 1.5 seconds less than the narration clip, e.g. 8.5 for a 10-second clip.
        ui.StartGlow(narrationAudio.CurrentAudio.length - 1.5f);
    }
}
