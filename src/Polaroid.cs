/*
 * Plays a two-step photo reveal after delays: first the photo effect Animator gets a "show"
 * trigger, then the polaroid chosen by the GameManager's gender flag gets one.
 */
using System.Collections;
using UnityEngine;

public class Polaroid : MonoBehaviour
{
    [SerializeField]
    private Animator photoEffectAnimator;

    [SerializeField]
    private GameObject polaroidGirl;
    [SerializeField]
    private GameObject polaroidBoy;
    [SerializeField]
    private float secondsUntilEffect = 0.5f;
    [SerializeField]
    private float secondsUntilPolaroid = 0.8f;

    private GameManager gm;
    private Animator polaroidAnimator;

    private void Awake()
    {
        gm = FindObjectOfType<GameManager>();
    }

    void Start()
    {
        // True picks the girl polaroid and false the boy one; gm is found in Awake so it is set
        // before this runs.
        polaroidAnimator = gm.gender ? polaroidGirl.GetComponent<Animator>() : polaroidBoy.GetComponent<Animator>();
    }

    public IEnumerator PolaroidAnimation()
    {
        yield return new WaitForSeconds(secondsUntilEffect);
        photoEffectAnimator.SetTrigger("show");
        yield return new WaitForSeconds(secondsUntilPolaroid);
        polaroidAnimator.SetTrigger("show");
    }
}
