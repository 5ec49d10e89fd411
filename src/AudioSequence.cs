/*
 * Cycles through a list of clips: each call plays the current item and advances an index that
 * wraps back to the start. PlayNext routes the item through an AudioCustomPlayback using its delay
 * and start offset. PlayNextOneShot plays the clip directly on this object's AudioSource and
 * ignores those timings. GetAndNext only returns the clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSequence : MonoBehaviour
{
    [System.Serializable]
    public class AudioSequenceItem
    {
        public AudioClip clip;
        public float preStartDelay;
        public float startTimeOffset;
    }
    [SerializeField]
    private List<AudioSequenceItem> sequenceItems = new List<AudioSequenceItem>();
    [SerializeField]
    private AudioCustomPlayback playback;    
    /// <summary>
    /// Shared by all three play methods, so mixing them advances one common position.
    /// </summary>
    private int currentIndex = 0;
    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayNext()
    {
        if (playback == null)
        {
            Debug.LogError("Need to assign AudioCustomPlayback component.");
            return;
        }

        AudioSequenceItem item = sequenceItems[currentIndex];

        // A null clip is skipped, but it still uses up its slot in the sequence.
        if (item.clip != null)
        {
            playback.PlayClipWithTiming(item.clip, item.preStartDelay, item.startTimeOffset);            
        }

        currentIndex = GetNextIndex();
    }

    public void PlayNextOneShot()
    {
        AudioSequenceItem item = sequenceItems[currentIndex];

        if (item.clip != null)
        {
            audioSource.PlayOneShot(item.clip);           
        }

        currentIndex = GetNextIndex();
    }

    public AudioClip GetAndNext()
    {
        AudioClip clip = sequenceItems[currentIndex].clip;
        currentIndex = GetNextIndex();
        return clip;
    }

    private int GetNextIndex()
    {
        // With three items, index 2 becomes (2 + 1) % 3 = 0, so the sequence repeats.
        return (currentIndex + 1) % sequenceItems.Count;
    }
}
