/*
 * Caches the object's Animator so OnFinishedWalking can turn its walk bool off.
 */
using UnityEngine;

public class P10PandaAnimation : MonoBehaviour
{
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnFinishedJumping()
    {
    }

    private void OnFinishedWalking()
    {
        animator.SetBool("walk", false);
    }
}
