using UnityEngine;

/// <summary>
/// The page's narration, in the chosen language.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Audio : MonoBehaviour
{
    [SerializeField] private AudioClip narrationPT;
    [SerializeField] private AudioClip narrationEN;

    /// <summary>
    /// The narration clip playing; null until Start.
    /// </summary>
    public AudioClip CurrentAudio { get; private set; }

    private void Start()
    {
        GameManager gm = FindObjectOfType<GameManager>();
        CurrentAudio = gm.language == GameManager.Language.Portuguese ? narrationPT : narrationEN;

        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = CurrentAudio;
        audioSource.Play();
    }
}
