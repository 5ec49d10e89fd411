using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Handles the character walking around. It's a bit of a wonky script... :P
/// </summary>
public class WalkAround : MonoBehaviour
{
    [Header("Movement")]
    /// <summary>
    /// The Object the character will move around
    /// </summary>
    public Transform Target;
    /// <summary>
    /// The speed at which the character will move
    /// </summary>
    [Min(0)]
    public float RotationSpeed = 0.1f;
    /// <summary>
    /// The angle the character will reach before turning back to 0
    /// </summary>
	public float MaxAngle = 0.5f;
    /// <summary>
    /// Determines if the character will go left or right first
    /// </summary>
	public bool StartLeft = true;
    /// <summary>
    /// Determines if the character will start walking around once the scene is loaded
    /// </summary>
    public bool MoveOnStart;
    /// <summary>
    /// An extra delay between every direction change
    /// </summary>
    public float DelayBetween;

    [Header("Looping")]
    /// <summary>
    /// Determines if the character will go back and forth or stop after it has reached the max angle
    /// </summary>
    public bool MoveBackAndForth = true;
    /// <summary>
    /// Determines if the character will keep walking around forever
    /// </summary>
    public bool LoopForever = true;

    [Header("Billboard")]
    /// <summary>
    /// Manages the billboard mode
    /// </summary>
    [SerializeField]
    private bool billboard = true;
    /// <summary>
    /// Determines if the sprite aligns with the camera's forward direction instead of looking at the camera
    /// </summary>
    [SerializeField]
    private bool alignNotLook;

    #region < Privates Variables > ------------------------------------------------>
    private bool goingForward = true;

    private bool isWaiting = false;

    // 1 = going one way, -1 = going the other way.
    private int direction = 1;

    private Transform cameraTransform;
    private float initialRS;

    private float circleRadius;

    private float angle;

    private Vector3 positionOffset;

    private float initialAngle;

    private bool move = false;

    private AudioSource howl;

    private Animator animator;
    #endregion
    #region < Events > ------------------------------------------------>
    public event Action OnStoppedWalking;

    #endregion
    #region < Built in Events > ------------------------------------------------>
    private void Awake()
    {
        howl = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        // A camera tagged MainCamera must exist, or this throws.
        cameraTransform = Camera.main.transform;
        if (Target == null)
        {
            Target = cameraTransform;
        }

        /* 
         * Memorize the speed given by the Inspector, so that the speed can be changed, 
         * without the character stopping when it you turn off MoveBackAndForth.
         * In that case, it's LoopForever that should be turned off. :)
         */
        initialRS = RotationSpeed;

        InitMovementParams();
        if (MoveOnStart)
            MoveIt();
    }

    private void Update()
    {
        if (billboard)
        {
            if (alignNotLook)
            {
                transform.forward = cameraTransform.forward;
            }
            else
            {
                transform.LookAt(cameraTransform, Vector3.up);
            }
        }

        if (!move)
            return;

        if (isWaiting)
        {
            return;
        }

        UpdatePosition();

        // The goingForward check stops the coroutine from starting again on later frames. With no
        // delay the reversal finishes inside StartCoroutine, and with a delay isWaiting makes
        // Update return early until it ends.
        if (goingForward && HasReachedMaxPosition())
        {
            if (MoveBackAndForth)
            {
                StartCoroutine(WaitToReverseDirection(DelayBetween));
            }
            else
            {
                StopMoving();
            }
        }
        else if (!goingForward && HasReachedStartPosition())
        {
            StopMoving();
        }
    }
    #endregion
    #region < Privates Methods > ------------------------------------------------>
    private void UpdatePosition()
    {
        float xPos = move ? Mathf.Cos(angle) * circleRadius : positionOffset.x;
        float zPos = move ? Mathf.Sin(angle) * circleRadius : positionOffset.z;
        positionOffset.Set(xPos, transform.position.y - Target.position.y, zPos);
        transform.position = Target.position + positionOffset;

        // The angle moves only after the position is set, so each position uses last frame's
        // angle. For example, a RotationSpeed of 0.1 rad/s and a MaxAngle of 0.5 rad give 5
        // seconds per leg, not counting DelayBetween.
        angle += Time.deltaTime * RotationSpeed * direction;
    }
    #endregion
    #region < Public Methods > ------------------------------------------------>
    public void MoveIt()
    {
        if (move)
            return;

        move = true;

        // Restores the speed that StopMoving set to zero.
        RotationSpeed = initialRS;

        goingForward = true;

        // Neither looping mode is on, so the start point is taken again from wherever the
        // character now stands.
        if (!MoveBackAndForth && !LoopForever)
        {
            InitMovementParams();
        }

        if (howl != null)
        {
            howl.Play();
        }

        // An Animator is required here, while the AudioSource is optional.
        animator.SetTrigger("walk");

    }
    #endregion
    #region < Privates Methods > ------------------------------------------------>
    #region < Movement > ------------------------------------------------>

    /// <summary>
    /// Initializes the variables that will be used to make the Transform move around.
    /// </summary>
    private void InitMovementParams()
    {
        // The point is flattened to the target's height, so the radius is only the horizontal
        // distance.
        Vector3 currPos = new Vector3(transform.position.x, Target.position.y, transform.position.z);
        Vector3 d = currPos - Target.position;

        // The angle is never wrapped, so the limit checks keep working even when the arc passes
        // ±π.
        angle = Mathf.Atan2(d.z, d.x);
        circleRadius = d.magnitude;
        initialAngle = angle;

        direction = StartLeft ? 1 : -1;

        positionOffset.x = Mathf.Cos(angle) * circleRadius;
        positionOffset.z = Mathf.Sin(angle) * circleRadius;

        goingForward = true;

        // Flip the local scale on the X asis if needed
        float newXScale = Mathf.Abs(transform.localScale.x) * (StartLeft ? -1 : 1);
        transform.localScale = new Vector3(newXScale, transform.localScale.y, transform.localScale.z);
    }

    private IEnumerator WaitToReverseDirection(float delay)
    {
        if (delay>0)
        {
            isWaiting = true;
            animator.SetTrigger("idle");
            yield return new WaitForSeconds(delay);
            animator.SetTrigger("walk");
        }
        ReverseDirection();
        isWaiting = false;
    }

    private void ReverseDirection()
    {
        goingForward = false;
        direction *= -1;

        FlipSprite();
    }

    private void StopMoving()
    {

        if (!LoopForever)
        {
            RotationSpeed = 0;
            move = false;
            direction = StartLeft ? 1 : -1;
            // Raised only when LoopForever is off, since only then does the character actually
            // stop.
            OnStoppedWalking?.Invoke();
        }

        // This always runs, so when looping forever the current position becomes the new arc start
        // and the direction and facing are reset.
        InitMovementParams();
    }
    #endregion
    #region < Booleans > ------------------------------------------------>
    private bool HasReachedMaxPosition()
    {
        // MaxAngle is in radians and measured from initialAngle. StartLeft uses direction 1, so
        // the angle increases toward the limit; otherwise it decreases.
        return StartLeft ? angle >= initialAngle + MaxAngle : angle <= initialAngle - MaxAngle;
    }

    private bool HasReachedStartPosition()
    {
        return StartLeft ? angle <= initialAngle : angle >= initialAngle;
    }

    #endregion
    #region < Sprite > ------------------------------------------------>
    private void FlipSprite()
    {
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }
    #endregion
    #endregion
}
