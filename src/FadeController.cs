/*
 * Runs two groups of fades once, at Start. Audio-dependent objects wait until the narration clip
 * is available and then fade after its length plus audioEndDelay. If glowAfterFade is set, the UI
 * glow starts after that same delay. Independent objects each fade after their own delay, and both
 * groups share fadeDuration and FadeUtility.FadeOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GOValuePair
{
    public GameObject obj;
    /// <summary>
    /// Delay in seconds before this object's fade begins.
    /// </summary>
    public float value;
}

public class FadeController : MonoBehaviour
{
    [Header("Audio-dependent fade")]
    [SerializeField] private List<GameObject> audioFadeObjects;
    [SerializeField] private float fadeDuration = 1f;
    [SerializeField] private float audioEndDelay = 5f;
    [SerializeField] private bool glowAfterFade;

    [Header("Independent fade")]
    [SerializeField] private List<GOValuePair> independentFadeObjects;

    private Audio narrationAudio;
    private UI ui;

    private void Start()
    {
        narrationAudio = FindObjectOfType<Audio>();
        ui = FindObjectOfType<UI>();

        StartCoroutine(FadeAudioObjects());
        FadeIndependentObjects();
    }

    private IEnumerator FadeAudioObjects()
    {
        // Wait until the audio is loaded
        while (narrationAudio.CurrentAudio == null)
            yield return null;

        // For example, a 12 s clip with audioEndDelay 5 starts the fades 17 s after the clip was
        // found.
        float audioDuration = narrationAudio.CurrentAudio.length;

        foreach (GameObject g in audioFadeObjects)
            StartCoroutine(FadeUtility.FadeOut(
                g, audioDuration + audioEndDelay, fadeDuration));
            
        
        if(glowAfterFade) ui.StartGlow(audioDuration + audioEndDelay);
    }

    private void FadeIndependentObjects()
    {
        foreach (GOValuePair g in independentFadeObjects)
            StartCoroutine(FadeUtility.FadeOut(g.obj, g.value, fadeDuration));
    }
}
