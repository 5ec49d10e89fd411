/*
 * Plays its assigned clip as a one-shot on this object's AudioSource each time PlaySound is
 * called, so repeated calls overlap.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    [Header("Audio")]
    [SerializeField]
    private AudioClip sound;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound()
    {
        audioSource.PlayOneShot(sound);
    }
}
