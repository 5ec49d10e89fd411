/*
 * Each frame, Update moves toward movePoints[currentTargetIndex] and raises OnReachedTarget once
 * within distanceThreshold. Without dwelling it advances at once through SelectNextTarget. With
 * dwelling enabled, Update pauses while Dwelling reports IsDwelling, and the next target is chosen
 * only when Dwelling raises OnDwellComplete. StartMoving resets to the first point and raises
 * OnStartedMoving; StopMoving, which SelectNextTarget calls at the end of a non-looping path,
 * raises OnStoppedMoving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the character between targets, in the specified order.
/// Can optionally rotate sprite and use smoothing.
/// </summary>
public class MoveBetweenTargets : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] public List<Transform> movePoints = new List<Transform>();
    [SerializeField] private float speed = 2f;
    
    [SerializeField] public bool loop = true;
    [SerializeField] private bool autoStart = true;
    [SerializeField] private bool flipSpriteOnDirectionChange = true;

    [SerializeField] private float distanceThreshold = .1f;

    [Header("Rotation Settings")]
    [SerializeField] private bool enableRotation;
    [SerializeField] private float maxRotation = 15f;
    [SerializeField] private float rotationSmoothing = 5f;
    
    [Header("Smoothing Settings")]
    [SerializeField] private bool enableSmoothing;

    private bool isMoving;
    public bool IsMoving => isMoving;
    
    public event Action OnStartedMoving;
    public event Action OnStoppedMoving;

    private int currentTargetIndex;
    /// <summary>
    /// Null when movePoints is missing or empty; otherwise the point being approached, or the one
    /// just reached while dwelling.
    /// </summary>
    public Transform CurrentTarget => (movePoints != null && movePoints.Count > 0) ? movePoints[currentTargetIndex] : null;
    public event Action OnReachedTarget;

    private Dwelling dwelling;
    /// <summary>
    /// Read only once in Awake, so toggling Dwelling.enableDwellTime later does not change whether
    /// this mover waits for OnDwellComplete.
    /// </summary>
    private bool dwellingEnabled;
    /// <summary>
    /// SmoothDamp's running velocity, carried between frames; only the smoothing path uses it.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    private bool IsDwelling => dwellingEnabled && dwelling.IsDwelling;

    private Quaternion initialRotation;

    private void Awake()
    {
        dwelling = GetComponent<Dwelling>();
        if (dwelling != null && dwelling.enableDwellTime)
        {
            dwellingEnabled = true;
        }
    }

    private void Start()
    {
        initialRotation = transform.rotation;

        // Auto-start if enabled
        if (autoStart && movePoints != null && movePoints.Count > 0)
        {
            StartMoving();
        }

        if (dwelling)
        {
            dwelling.OnDwellComplete += SelectNextTarget;
        }
    }

    private void OnDestroy()
    {
        if (dwelling)
        {
            dwelling.OnDwellComplete -= SelectNextTarget;
        }
    }

    private void Update()
    {
        if (!isMoving || movePoints == null || movePoints.Count == 0 || IsDwelling)
        {
            return;
        }

        Vector3 targetPosition = movePoints[currentTargetIndex].position;

        UpdatePosition(targetPosition);

        if (enableRotation)
        {
            RotateSprite(targetPosition);
        }
        
        // This check repeats every frame the character stays within the threshold, so the index
        // must advance or IsDwelling must turn true to keep OnReachedTarget from being raised
        // again.
        if (Vector3.Distance(transform.position, targetPosition) <= distanceThreshold)
        {   
            OnReachedTarget?.Invoke();

            if (!dwellingEnabled)
            {
                SelectNextTarget();
            }
        }
    }

    private void UpdatePosition(Vector3 targetPosition)
    {
        if (enableSmoothing)
        {
            // Smooth time is 1/speed, so the default speed of 2 eases in over roughly half a
            // second; here speed sets the smoothing time rather than a velocity.
            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, 1f/speed);
            return;
        }

        // MoveTowards covers at most speed * deltaTime per frame and stops exactly on the target
        // without overshooting.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
    }

    private void RotateSprite(Vector3 targetPosition)
    {
        Vector2 direction = (targetPosition - transform.position).normalized;
        float targetRotation = 0;
        // Tilt scales with horizontal motion and is 0 when y movement is within ±0.1; e.g.
        // direction (0.6, 0.8) with maxRotation 15 gives -9 degrees.
        if (direction.y > 0.1f)
        {
            // Moving up: rotate counterclockwise
            targetRotation = -maxRotation * Mathf.Abs(direction.x);
        }
        else if (direction.y < -0.1f)
        {
            // Moving down: rotate clockwise
            targetRotation = maxRotation * Mathf.Abs(direction.x);
        }

        Quaternion targetQuaternion = initialRotation * Quaternion.Euler(0, 0, targetRotation);
        // Lerp moves rotationSmoothing * deltaTime of the remaining way each frame, so the tilt
        // eases toward the target instead of snapping.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetQuaternion, rotationSmoothing * Time.deltaTime);
    }

    private void SelectNextTarget()
    {
        int prevTargetsIndex = currentTargetIndex;

        if (loop)
        {
            // Wraps around, e.g. with 3 points index 2 becomes 0.
            currentTargetIndex = (currentTargetIndex + 1) % movePoints.Count;
        }
        else
        {
            // If not looping, stop at last target
            if (currentTargetIndex < movePoints.Count - 1)
            {
                currentTargetIndex++;
            }
            else
            {
                // The index stays on the last point, so the facing check below is skipped.
                StopMoving();
            }
        }

        // Only update sprite facing if the direction changed
        if (flipSpriteOnDirectionChange && currentTargetIndex != prevTargetsIndex)
        {
            UpdateSpriteFacing();
        }
    }

    public void StartMoving()
    {
        if (movePoints == null || movePoints.Count == 0)
        {
            Debug.LogWarning("No move points assigned!");
            return;
        }

        isMoving = true;
        // Always restarts from the first point, even if called mid-path.
        currentTargetIndex = 0;

        if (flipSpriteOnDirectionChange && movePoints.Count > 1)
        {
            UpdateSpriteFacing();
        }

        OnStartedMoving?.Invoke();
    }

    public void StopMoving()
    {
        isMoving = false;
        OnStoppedMoving?.Invoke();
    }

    private void UpdateSpriteFacing()
    {
        Vector3 currentPos = transform.position;
        Vector3 targetPos = movePoints[currentTargetIndex].position;

        // Horizontal gaps of 0.01 or less keep the current facing, so mostly vertical moves don't
        // flip the sprite; otherwise only the sign of scale.x changes, keeping its size.
        if (Mathf.Abs(targetPos.x - currentPos.x) > 0.01f)
        {
            Vector3 scale = transform.localScale;
            scale.x = Mathf.Sign(targetPos.x - currentPos.x) * Mathf.Abs(scale.x);
            transform.localScale = scale;
        }
    }

    private void OnDrawGizmos()
    {
        if (movePoints == null || movePoints.Count < 2)
        {
            return;
        }

        Gizmos.color = new Color(1, 0.9f, 0, 0.5f);

        for (int i = 0; i < movePoints.Count - 1; i++)
        {
            if (movePoints[i] != null && movePoints[i + 1] != null)
            {
                Gizmos.DrawLine(movePoints[i].position, movePoints[i + 1].position);
            }
        }

        // Connect the last point to the first if looping
        if (loop && movePoints.Count > 1 && movePoints[0] != null && movePoints[movePoints.Count - 1] != null)
        {
            Gizmos.DrawLine(movePoints[movePoints.Count - 1].position, movePoints[0].position);
        }

        // Draw points with colors to show the path order
        Color startColor = new Color(1f, 0.89f, 0.745f);
        Color endColor = new Color(0.82f, 0.51f, 0.086f);

        for (int i = 0; i < movePoints.Count; i++)
        {
            if (movePoints[i] != null)
            {
                // Count is at least 2 here, so the divisor is never zero; e.g. 3 points get t of
                // 0, 0.5 and 1.
                float t = (float)i / (movePoints.Count - 1);
                Gizmos.color = Color.Lerp(startColor, endColor, t);
                Gizmos.DrawSphere(movePoints[i].position, 0.07f);
            }
        }
    }
}
