/*
 * Auto-runs the player after StartMovement and jumps on a left click while grounded. Clicks are
 * latched in Update and consumed in FixedUpdate. Inside a jump-tagged zone, a grounded player gets
 * zero horizontal speed, so it waits there until a click jumps it out. After glowDelay of waiting,
 * the animation switches to glow. The animation state comes from ground contact, vertical velocity
 * and the zone flag.
 */
using UnityEngine;

public class P5PlayerMovement : MonoBehaviour
{
    [SerializeField] private float runSpeed;
    [SerializeField] private float jumpSpeed;
    [SerializeField] private float glowDelay;

    [SerializeField] private AudioClip jumpAudio;

    private Animator animator;
    private Rigidbody2D rb;
    private BoxCollider2D feetCollider;
    private AudioSource audioSource;

    private bool hasStarted;
    private bool hasPressedJump;
    private bool isInJumpZone;
    private bool isGrounded;

    private string lastAnimTrigger = "idle";
    private float idleTime; // To glow after no click

    private enum AnimationState
    {
        IDLE,
        RUNNING,
        JUMPING,
        FALLING,
        GLOWING
    }

    private AnimationState animationState;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        feetCollider = GetComponentInChildren<BoxCollider2D>();
    }

    public void StartMovement()
    {
        hasStarted = true;
        // Lowers the volume by 0.2 on every call.
        audioSource.volume -= 0.2f;
    }

    void Update()
    {
        if (!hasStarted)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Latched because GetMouseButtonDown is true for one frame only, and FixedUpdate may
            // not run in that frame.
            hasPressedJump = true;
        }

        isGrounded = feetCollider.IsTouchingLayers(LayerMask.GetMask("WalkingSurface"));

        UpdateAnimation();
    }

    private void FixedUpdate()
    {
        if (!hasStarted)
        {
            return;
        }

        if (hasPressedJump)
        {
            if (isGrounded)
            {
                rb.AddForce(Vector2.up * jumpSpeed, ForceMode2D.Impulse);
                audioSource.PlayOneShot(jumpAudio);
            }
            // A click made in the air is discarded rather than kept for landing.
            hasPressedJump = false;
        }

        // Same fixedDeltaTime scaling of runSpeed as the antagonist uses.
        var newVelocity = new Vector2(runSpeed * Time.fixedDeltaTime, rb.velocity.y);
        
        // Stop movement so that player glows
        if (isGrounded && isInJumpZone)
        {
            newVelocity.x = 0;
        }

        rb.velocity = newVelocity;
    }

   private void OnTriggerEnter2D(Collider2D collision)
   {
       if (collision.CompareTag("jump"))
       {
           isInJumpZone = true;
           // Records the entry time. Entering at 10 s with glowDelay 3 gives idle until 13 s and
           // glow from then on.
           idleTime = Time.time;
       }
   }

   private void OnTriggerExit2D(Collider2D collision)
   {
       if (collision.CompareTag("jump"))
       {
           // Unlike the antagonist, zones are not disabled, so re-entering one restarts the glow
           // timer.
           isInJumpZone = false;
       }
   }

    void UpdateAnimation()
    {
        var newState = GetAnimationState();
        if (newState == animationState)
        {
            return;
        }

        animationState = newState;

        string newTrigger = GetTriggerForAnimationState(animationState);
        if (!string.IsNullOrEmpty(newTrigger))
        {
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
        else // is grounded
        {
            if (isInJumpZone)
            {
                return (Time.time - idleTime >= glowDelay) ? AnimationState.GLOWING : AnimationState.IDLE;
            }
            return AnimationState.RUNNING;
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
            case AnimationState.GLOWING:
                return "glow";
            default:
                // FALLING yields no trigger, so the current animation keeps playing.
                return "";
        }
    }
}
