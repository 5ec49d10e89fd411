/*
 * Repeatedly fires an Animator trigger after a random delay and can play a sound each time. One
 * coroutine, started in Start, loops forever: it waits a random time between the two delay fields,
 * sets the trigger, may play audio, then waits the fixed animation duration before the next cycle.
 * Audio goes through an AudioSequence on the same object when one is present; otherwise the
 * AudioSource plays its own clip.
 */
using System.Collections;
using UnityEngine;

public class AnimationRandomDelay : MonoBehaviour
{
    [SerializeField]
    private float minDelaySeconds;
    [SerializeField]
    private float maxDelaySeconds;
    [SerializeField]
    private float animationDurationSeconds;
    [SerializeField]
    private string animationTrigger;
    [Header("Audio")]
    [SerializeField]
    private bool playAudio = true;
    [SerializeField, Range(0f, 1f)]
    private float audioChance = 1f;
    private AudioSequence audioSequence;

    private Animator animator;
    private AudioSource audioSource;
    private Coroutine coroutine;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        audioSequence = GetComponent<AudioSequence>();
    }

    private void Start()
    {
        coroutine = StartCoroutine(WaitToAnimate());
    }

    public void StopAnimation()
    {
        StopCoroutine(coroutine);
    }

    private IEnumerator WaitToAnimate()
    {
        while (true)
        {
            // With min 2 and max 5, each cycle waits somewhere from 2 to 5 seconds, because the
            // float overload of Random.Range includes both ends.
            float waitTimeSeconds = Random.Range(minDelaySeconds, maxDelaySeconds);
            yield return new WaitForSeconds(waitTimeSeconds);
            animator.SetTrigger(animationTrigger);

            //Audio
            if (playAudio && audioSource != null && Random.value <= audioChance) //Chance to play audio
            {            
                // The sequence advances its own index and plays a one-shot, so repeated cycles
                // step through its clips instead of replaying one.
                if(audioSequence != null) //Play sequenced audio if possible
                {
                    audioSequence.PlayNextOneShot();
                }
                else //Play regular audio
                {
                    audioSource.Play();
                }
            }

            //Wait for animation to finish
            yield return new WaitForSeconds(animationDurationSeconds);
        }
    }
}
