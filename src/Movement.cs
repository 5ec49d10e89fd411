/*
 * Moves a 2D character sideways at a speed that grows over time, and makes it jump on Space or a
 * left click while it is grounded. Update reads input and speeds up the animator, and FixedUpdate
 * applies the jump impulse and sets the horizontal velocity. Trigger contacts with objects on
 * layer 8 decide whether the character is grounded. The start, stop, reset and direction calls let
 * the controller and the ending sequence drive it.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    [SerializeField] private float initialSpeed = 5f;
    [SerializeField] private float jumpHeight = 6f;
    [SerializeField] private float speedIncrease = 0.2f;
    [SerializeField] private float animSpeedIncrease = 0.0005f;
    public float speed;

    private Animator animator;
    private Rigidbody2D rb;
    private bool inGround, inAir, shouldJump;
    private bool canMove = true, increaseSpeed = true, inputEnabled = true;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!canMove) return;

        if (increaseSpeed)
        {
            // The animator runs a little faster each second; at 0.0005 per second it gains 0.03
            // after a minute.
            animator.speed += animSpeedIncrease * Time.deltaTime;
        }

        if (inputEnabled && inGround)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                // The request is stored and applied in FixedUpdate, so the impulse goes through
                // the physics step.
                shouldJump = true;
            }
        }
    }

    private void FixedUpdate()
    {
        if (!canMove) return;

        if (increaseSpeed)
        {
            // For example, at 0.2 per second, 10 s takes a start speed of 5 to 7, or -5 to -7 after
            // InvertDirection.
            speed += Mathf.Sign(speed) * speedIncrease * Time.fixedDeltaTime;
        }

        if (shouldJump)
        {
            rb.AddForce(new Vector2(0, jumpHeight), ForceMode2D.Impulse);
            animator.SetBool("isJumping", true);
            inAir = true;
            shouldJump = false;
        }

        // Only x is set each step; y keeps what gravity and the jump gave it.
        rb.velocity = new Vector2(speed, rb.velocity.y);
    }

    public void StartMoving()
    {
        canMove = true;
        ResetSpeed();
        animator.SetBool("isWalking", true);
    }

    public void StopMoving()
    {
        canMove = false;
        speed = 0;
        // Speed growth stays off until ResetSpeed, StartMoving or IncreaseSpeed(true) turns it
        // back on.
        increaseSpeed = false;
        rb.velocity = new Vector2(0, rb.velocity.y);
        animator.speed = 1;
        animator.SetBool("isWalking", false);
    }

    public void ResetSpeed()
    {
        speed = initialSpeed;
        increaseSpeed = true;
        animator.speed = 1;
        rb.velocity = new Vector2(speed, rb.velocity.y);
    }

    public void InvertDirection()
    {
        speed = -speed;
    }

    public void EnableInput(bool enabled)
    {
        inputEnabled = enabled;
    }

    public void IncreaseSpeed(bool increase)
    {
        increaseSpeed = increase;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //Ground
        if (collision.gameObject.layer == 8)
        {
            inGround = true;

            if (inAir)
            {
                animator.SetBool("isJumping", false);
                inAir = false;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        //Ground
        if (collision.gameObject.layer == 8)
        {
            inGround = false;
        }
    }
}
