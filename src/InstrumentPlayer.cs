/*
 * Drives one musician. StartPlaying starts its animation, particles, the right listener's dance
 * and a coroutine that plays the clip list in order. StopPlaying and MuteSound halt that coroutine
 * and the AudioSource. While playing, a click on the character compares the mouse x with the
 * character's screen position to turn it left or right, which swaps the dancing listener and turns
 * the particles. Clicks do nothing until StartPlaying has run, because OnMouseDown returns while
 * isPlaying is false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InstrumentPlayer : MonoBehaviour
{
    [SerializeField]
    private List<AudioClip> audioClips;

    [SerializeField]
    private P10PandasControl listenerL;
    [SerializeField]
    private Animator listenerR;
    private GlowSprite listenerRGlow;

    private Animator animator;
    private AudioSource audioSource;
    private ParticleSystem pSystem;

    private bool hasTurnedRight;
    private bool isPlaying;

    /// <summary>
    /// Screen-space position of the character, taken once in Start and used as the left/right
    /// dividing line for clicks.
    /// </summary>
    private Vector3 charPosScreen;
    private Coroutine soundCoroutine;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        pSystem = GetComponentInChildren<ParticleSystem>();
    }

    private void Start()
    {
        charPosScreen = Camera.main.WorldToScreenPoint(transform.position);
        listenerRGlow = listenerR.GetComponent<GlowSprite>();
    }

    public void StartPlaying(bool loopSound)
    {
        animator.SetTrigger("playInstrument");
        isPlaying = true;

        pSystem.Play();
        listenerR.SetBool("dance", true);

        // With no clips the visuals still start but soundCoroutine stays null, which the null
        // checks in StopPlaying and MuteSound rely on.
        if (audioClips.Count > 0)
        {
            soundCoroutine = StartCoroutine(PlayInstrumentSound(loopSound));
        }
    }

    public void StopPlaying()
    {
        isPlaying = false;

        pSystem.Stop();

        if (soundCoroutine != null)
        {
            StopCoroutine(soundCoroutine);
        }
        
        audioSource.Stop();

        listenerRGlow.Glow(false);
    }

    public void MuteSound()
    {
        // The mute flag stays set after this call; nothing in this class clears it.
        audioSource.mute = true;

        if (soundCoroutine != null)
        {
            StopCoroutine(soundCoroutine);
        }
        
        audioSource.Stop();
    }

    /// <summary>
    /// Total length of all clips in seconds, e.g. clips of 2.5 and 3 give 5.5; an empty list gives
    /// 0.
    /// </summary>
    public float GetAudioLength()
    {
        return audioClips.Sum(ac => ac.length);
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }

    private IEnumerator PlayInstrumentSound(bool loopSound)
    {
        do
        {
            foreach (AudioClip ac in audioClips)
            {
                audioSource.clip = ac;
                audioSource.Play();
                // Without looping, the last clip is started but not waited on, so the coroutine
                // ends as that clip begins; with looping every clip is waited on and the do-while
                // repeats until StopCoroutine.
                if (!loopSound && ac.Equals(audioClips[audioClips.Count - 1]))
                {
                    continue;
                }
                yield return new WaitForSeconds(ac.length);
            }
        }
        while (loopSound);
    }

    /// <summary>
    /// Starts true, so the first click that changes anything has to land at or left of
    /// charPosScreen.
    /// </summary>
    private bool facingRight = true;
    private void OnMouseDown()
    {
        if (!isPlaying)
        {
            return;
        }

        if (Input.mousePosition.x <= charPosScreen.x)
        {
            if (facingRight)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                pSystem.gameObject.transform.rotation = Quaternion.Euler(new Vector3(pSystem.gameObject.transform.rotation.x, pSystem.gameObject.transform.rotation.y, 110));

                facingRight = false;

                listenerL.Dance(true);
                listenerR.SetBool("dance", false);
                
                // Only the first turn to the left makes the right listener glow; hasTurnedRight is
                // never reset here.
                if (!hasTurnedRight)
                {
                    listenerRGlow.Glow(true);
                    hasTurnedRight = true;
                }
            }
        }
        else if(!facingRight)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            pSystem.gameObject.transform.rotation = Quaternion.Euler(new Vector3(pSystem.gameObject.transform.rotation.x, pSystem.gameObject.transform.rotation.y, 45));

            facingRight = true;

            listenerL.Dance(false);
            listenerR.SetBool("dance", true);
            listenerRGlow.Glow(false);
        }
    }
}
