/*
 * In each frame of movement, rising shrinks both scale magnitudes by the rise times yScaleFactor
 * and falling grows them; signs are kept so facing flips survive.
 */
using UnityEngine;

/// <summary>
/// Can be added alongside MoveBetweenTargets to change scale of char depending on y-position, simulating perspective.
/// </summary>
[RequireComponent(typeof (MoveBetweenTargets))]
public class PerspectiveScaler : MonoBehaviour
{
    [SerializeField]
    private float yScaleFactor = 1f;

    private MoveBetweenTargets mover;

    private float prevY;

    private void Awake()
    {
        mover = GetComponent<MoveBetweenTargets>();
    }

    private void Start()
    {
        prevY = transform.position.y;
    }

    private void Update()
    {
        if (!mover.IsMoving)
        {
            // Tracking y while stopped keeps movement made outside the mover from resizing the
            // character later.
            prevY = transform.position.y;
            return;
        }

        float currentY = transform.position.y;
        // E.g. rising 0.2 with factor 1 subtracts 0.2 from both magnitudes.
        float scaleUpdate = -(currentY - prevY) * yScaleFactor;

        Vector3 origScale = transform.localScale;
        float newScaleX = Mathf.Abs(origScale.x) + scaleUpdate;
        float newScaleY = Mathf.Abs(origScale.y) + scaleUpdate;
        
        transform.localScale = new Vector3(Mathf.Sign(origScale.x) * newScaleX, Mathf.Sign(origScale.y) * newScaleY, origScale.z);

        prevY = currentY;
    }
}
