using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioCustomPlayback : MonoBehaviour
{
    [Header("Play on start")]
    [SerializeField]
    private bool playOnStart;
    [SerializeField]
    private AudioClip startClip;
    [SerializeField]
    private float startDelay;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            enabled = false; //EXIT
        }
    }

    private void Start()
    {
        if (playOnStart && startClip != null)
        {
            PlayClipWithTiming(startClip, startDelay);
        }
    }

    /// <summary>
    /// DELAY / OFFSET: In seconds
    /// </summary>
    public void PlayClipWithTiming(AudioClip clip, float delay = 0, float startTime = 0)
    {
        // Returns without playing when there is no source, no clip at all or the component is
        // disabled; a null clip replays the clip already assigned.
        if (audioSource == null || clip == null && audioSource.clip == null || !enabled)
        {
            return;
        }
        //SET CLIP
        if(clip != null)
        {
            audioSource.clip = clip;
        }

        //START OFFSET
        audioSource.time = Mathf.Clamp(startTime, 0, audioSource.clip.length - 0.01f);       

        audioSource.PlayDelayed(delay);        
    }

    /// <summary>
    /// Plays at once, with no delay and no enabled check.
    /// </summary>
    public void PlayWithOffset(float startTime)
    {
        audioSource.time = Mathf.Clamp(startTime, 0, audioSource.clip.length - 0.01f);
        audioSource.Play();
    }
}
