/*
 * Keeps a single audio object alive across the listed menu scenes and destroys it when any other
 * scene loads. When a second copy appears, the newer one is dropped if it plays the same clip, so
 * the sound carries on uninterrupted. Otherwise the old copy is destroyed and the new one takes
 * over as the kept instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class PersistentAudioSource : MonoBehaviour
{
    [SerializeField]
    private List<string> allowedScenes = new List<string>
    {
        "Dictionary",
        "CreditsMenu",
        "StartMenu",
        "HomePage",
        "ChaptersMenu"
    };

    private static PersistentAudioSource instance;
    private AudioSource audioSource;

    public static PersistentAudioSource Instance => instance;
    public AudioSource AudioSource => audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            if (IsClipSame(instance))
            {
                Destroy(gameObject);
            }
            else
            {
                Destroy(instance.gameObject);
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!allowedScenes.Contains(scene.name))
        {
            // Scene names are matched exactly, including case.
            Destroy(gameObject);
        }
    }

    private bool IsClipSame(PersistentAudioSource other)
    {
        // Missing sources count as different, so the newcomer replaces the old instance.
        if (other == null || other.AudioSource == null || AudioSource == null)
        {
            return false;
        }

        return other.AudioSource.clip == AudioSource.clip;
    }
}
