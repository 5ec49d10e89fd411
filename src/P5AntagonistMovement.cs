/*
 * Auto-runs the antagonist once StartMovement is called. Update samples ground contact and
 * switches animation triggers. FixedUpdate applies the run velocity, stops horizontal motion
 * within minDistanceToPlayer of the player, and jumps when grounded inside a jump-tagged zone.
 * Each jump uses the next entry of jumpSpeed, so the list holds one impulse per obstacle in order,
 * and no jumps happen once it is used up. A jump zone's collider is disabled when the antagonist
 * leaves it.
 */
using System.Collections.Generic;
using UnityEngine;

public class P5AntagonistMovement : MonoBehaviour
{
    [SerializeField] private float runSpeed;
    /// <summary>
    /// One impulse per obstacle, indexed by obstaclesPassed.
    /// </summary>
    [SerializeField] private List<float> jumpSpeed;
    [SerializeField] private float minDistanceToPlayer;

    private Animator animator;
    private Rigidbody2D rb;
    private BoxCollider2D feetCollider;
    private GameObject player;

    private bool hasStarted;
    private bool hasPressedJump;
    private bool isInJumpZone;
    private bool isGrounded;
    private int obstaclesPassed;

    /// <summary>
    /// Starting at -1 lets the first jump pass the jumpDelay check at any Time.time.
    /// </summary>
    private float lastJumpTime = -1;
    private float jumpDelay = 0.5f;

    private string lastAnimTrigger = "idle";
    private enum AnimationState
    {
        IDLE,
        RUNNING,
        JUMPING,
        FALLING
    }

    private AnimationState animationState;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        feetCollider = GetComponentInChildren<BoxCollider2D>();
    }

    private void Start()
    {
        player = FindObjectOfType<GameManager>().player;
    }

    public void StartMovement()
    {
        hasStarted = true;
    }

    void Update()
    {
        if (!hasStarted)
        {
            return;
        }

        // isGrounded is refreshed in Update and read in FixedUpdate, so physics steps use the most
        // recent frame's value.
        isGrounded = feetCollider.IsTouchingLayers(LayerMask.GetMask("WalkingSurface"));

        UpdateAnimation();
    }

    private void FixedUpdate()
    {
        if (!hasStarted)
        {
            return;
        }

        if (!IsFarFromPlayer())
        {
            // Only horizontal velocity is zeroed, so gravity and any jump already under way still
            // act.
            rb.velocity = new Vector2(0, rb.velocity.y);
            return;
        }

        // jumpDelay keeps a grounded antagonist from re-firing jumps in consecutive physics steps
        // while it is still inside the same zone.
        if (isInJumpZone && isGrounded && (Time.time - lastJumpTime) >= jumpDelay)
        {
            hasPressedJump = true;
            lastJumpTime = Time.time;
        }

        if (hasPressedJump)
        {
            if (isGrounded && obstaclesPassed < jumpSpeed.Count)
            {
                // Post-increment: the first jump uses jumpSpeed[0], and the count of obstacles
                // passed advances only when a jump is actually applied.
                rb.AddForce(Vector2.up * jumpSpeed[obstaclesPassed++], ForceMode2D.Impulse);
            }

            hasPressedJump = false;
        }

        // runSpeed is scaled by fixedDeltaTime. For example, runSpeed 100 with a 0.02 s step gives
        // a velocity of 2 units per second.
        rb.velocity = new Vector2(runSpeed * Time.fixedDeltaTime, rb.velocity.y);
    }

    private bool IsFarFromPlayer() => Vector2.Distance(player.transform.position, transform.position) > minDistanceToPlayer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("jump"))
        {
            isInJumpZone = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("jump"))
        {
            isInJumpZone = false;
            // Disabling the zone's collider means that zone cannot trigger again.
            collision.enabled = false;
        }
    }

    void UpdateAnimation()
    {
        var newState = GetAnimationState();
        // Triggers fire only on a state change, not every frame.
        if (newState == animationState)
        {
            return;
        }

        animationState = newState;

        string newTrigger = GetTriggerForAnimationState(animationState);

        if (!string.IsNullOrEmpty(newTrigger))
        {
            // Clearing the previous trigger stops an unconsumed one from firing after the new
            // trigger.
            animator.ResetTrigger(lastAnimTrigger);
            animator.SetTrigger(newTrigger);

            lastAnimTrigger = newTrigger;
        }
    }

    AnimationState GetAnimationState()
    {
        if (!isGrounded)
        {
            if (rb.velocity.y > 0)
                return AnimationState.JUMPING;
            else
                return AnimationState.FALLING;
        }
        else
        {
            // Zero x velocity, for example when stopped near the player, counts as idle.
            if (rb.velocity.x > 0)
                return AnimationState.RUNNING;
            else
                return AnimationState.IDLE;
        }
    }

    string GetTriggerForAnimationState(AnimationState state)
    {
        switch (state)
        {
            case AnimationState.IDLE:
                return "idle";
            case AnimationState.RUNNING:
                return "run";
            case AnimationState.JUMPING:
                return "jump";
            default:
                // FALLING maps to an empty string, so no trigger fires and the previous animation
                // and lastAnimTrigger remain.
                return "";
        }
    }
}
