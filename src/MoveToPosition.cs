/*
 * Walks the character along x toward a target and flips its scale to face that way.
 * OnStoppedWalking is raised on arrival or whenever StopWalking is called.
 */
using UnityEngine;

public class MoveToPosition : MonoBehaviour
{
    [SerializeField] private Transform finalX;
    [SerializeField] private float speed = 3f;

    private Animator animator;
    private bool shouldWalk;

    public event System.Action OnStoppedWalking; // Event to notify when movement stops

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        WalkToPosition(finalX);
    }

    public void WalkToPosition(Transform newX)
    {
        // Overwrites finalX itself with newX's x and this object's y and z, so only x changes.
        // Start passes finalX, which only flattens it.
        finalX.position = new Vector3(newX.position.x, transform.position.y, transform.position.z);
        StartWalking();
    }

    public void StopWalking(bool idle = true)
    {
        shouldWalk = false;
        if (idle)
        {
            animator.SetTrigger("idle");
        }

        OnStoppedWalking?.Invoke(); // Notify subscribers
    }

    private void Update()
    {
        if (shouldWalk)
        {
            // MoveTowards never overshoots, so x reaches the target and Approximately then ends
            // the walk.
            if (!Mathf.Approximately(transform.position.x, finalX.position.x))
            {
                float step = speed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, finalX.position, step);
            }
            else
            {
                StopWalking();
            }
        }
    }

    private void StartWalking()
    {
        SetFacingDirection();
        StartWalkingAnimation();
    }

    private void SetFacingDirection()
    {
        float moveDir = finalX.position.x - transform.position.x;
        Vector3 newScale = transform.localScale;
        // Mathf.Sign returns 1 for zero, so a walk with no distance keeps a positive x scale.
        newScale.x = Mathf.Sign(moveDir) * Mathf.Abs(newScale.x);
        transform.localScale = newScale;
    }

    private void StartWalkingAnimation()
    {
        animator.SetTrigger("walk");
        shouldWalk = true;
    }
}
