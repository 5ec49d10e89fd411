/*
 * Scrolls the camera along x at the player's speed on each physics step, easing down when
 * following stops or the player slows. A speed increase is taken at once. A drop first sets a
 * fixed speed, then SmoothDamp eases toward the target. IsPlayerVisible reports whether the
 * player's renderer is visible, but only after one frame has passed.
 */
using UnityEngine;
using System.Collections;

public class CameraMovement : MonoBehaviour
{
    [SerializeField]
    private Movement playerMov;

    [SerializeField]
    private float smoothTimeLose = 0.5f;
    [SerializeField]
    private float smoothTimeWin = 0.5f;
    [SerializeField]
    private float camLoseSpeed = 0.5f;
    private float camSpeed, camVelocity;
    private bool camDecelerating;

    private bool followPlayer = true;

    private float movementX;

    private bool checkVisibility;

    private MeshRenderer playerRenderer;

    // Start is called before the first frame update
    private void Start()
    {
        playerRenderer = playerMov.GetComponent<MeshRenderer>();

        StartCoroutine(EnableVisibilityCheck());
    }

    //Positions camera along the x axis
    private void FixedUpdate()
    {
        //If following the player, speed = player speed, otherwise, speed = 0
        float targetSpeed = followPlayer ? playerMov.speed : 0f;
        // Following uses smoothTimeLose and stopping uses smoothTimeWin, so the two cases can ease
        // at different rates.
        float smoothTime = followPlayer ? smoothTimeLose : smoothTimeWin;

        if (targetSpeed >= camSpeed)
        {
            camSpeed = targetSpeed;
            camVelocity = 0f;
            camDecelerating = false;
        }
        else if (!camDecelerating)
        {
            // With the defaults and a player slowing from 5 to 3, this step sets 0.5; the next
            // step sees 3 >= 0.5 and jumps straight to 3.
            camDecelerating = true;
            camSpeed = camLoseSpeed;
        }
        else
        {
            camSpeed = Mathf.SmoothDamp(camSpeed, targetSpeed, ref camVelocity, smoothTime);
        }
        
        // Movements
        movementX = camSpeed * Time.fixedDeltaTime;
        transform.position += new Vector3(movementX, 0, 0);
    }

    public void StartFollowing()
    {
        followPlayer = true;
        // Clearing the flag means the next slowdown starts again from camLoseSpeed.
        camDecelerating = false;
    }

    public void StopFollowing()
    {
        followPlayer = false;
    }

    private IEnumerator EnableVisibilityCheck()
    {
        // Until this first frame has passed, IsPlayerVisible reports true whatever the renderer
        // says.
        yield return null;
        checkVisibility = true;
    }

    public bool IsPlayerVisible()
    {
        return !checkVisibility || playerRenderer.isVisible;
    }
}
