/*
 * A singleton that mutes and restores audio mixer groups and records the on/off choice in the
 * GameManager. Start reads each group's current level from exposed mixer parameters as the value
 * to restore. Toggle flips ambient, music and effects together based on gm.music, and
 * ToggleNarration flips only the speak group based on gm.narrations.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioMaster : MonoBehaviour
{
    public GameManager gm;//Keeps note of global music settings
    public AudioMixer audioMixer;//Controls volume 

    /// <summary>
    /// Mixer volumes are in decibels, and -80 dB is the bottom of the mixer's range, which is
    /// effectively silent.
    /// </summary>
    private const float muted = -80f;//Lower limit of volume scale
    //Stores original levels for toggle service
    private float ambientBaseVolume;
    private float musicBaseVolume;
    private float effectsBaseVolume;
    private float speakBaseVolume;

    private static AudioMaster instance;

    public static AudioMaster Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The first instance survives scene loads, and any later copy destroys its own GameObject so
    /// that only one remains.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void Start()
    {
        gm = FindObjectOfType<GameManager>();

        // These levels are read only once, so the restore values are whatever the mixer held when
        // this Start ran.
        audioMixer.GetFloat("AmbientVolume", out ambientBaseVolume);
        audioMixer.GetFloat("MusicVolume", out musicBaseVolume);
        audioMixer.GetFloat("EffectsVolume", out effectsBaseVolume);
        audioMixer.GetFloat("SpeakVolume", out speakBaseVolume);
    }

    public void Toggle()//Mutes and unmutes mixer groups
    {
        // The GameManager flag, not the mixer, decides whether this call mutes or restores.
        if (gm.music == true)
        {
            gm.music = false;
            audioMixer.SetFloat("AmbientVolume", muted);
            audioMixer.SetFloat("MusicVolume", muted);
            audioMixer.SetFloat("EffectsVolume", muted);
        }
        else
        {
            gm.music = true;
            audioMixer.SetFloat("AmbientVolume", ambientBaseVolume);
            audioMixer.SetFloat("MusicVolume", musicBaseVolume);
            audioMixer.SetFloat("EffectsVolume", effectsBaseVolume);
        }
    }

    public void ToggleNarration()//Mutes and unmutes mixer groups
    {
        if (gm.narrations == true)
        {
            gm.narrations = false;
            audioMixer.SetFloat("SpeakVolume", muted);
        }
        else
        {
            gm.narrations = true;
            audioMixer.SetFloat("SpeakVolume", speakBaseVolume);
        }
    }
}
