/*
 * Sets the Animator's isWalking bool when moving starts or stops, and fires the afraid trigger.
 */
using UnityEngine;

public class P7SquirrelMovement : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnStoppedMoving()
    {
        animator.SetBool("isWalking", false);
    }

    private void OnStartedMoving()
    {
        animator.SetBool("isWalking", true);
    }

    private void OnAfraid()
    {
        animator.SetTrigger("afraid");
    }
}
