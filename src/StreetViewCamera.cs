/*
 * Turns the main camera to look around, with the method chosen by inputMode. Mode 1 copies the
 * converted gyroscope attitude onto this object's rotation. Otherwise mouse drags and arrow keys
 * produce yaw and pitch steps, and for modes below 1 these are applied about the camera's own
 * axes, with pitch held within clampAngle and roll cleared each frame. Start sets inputMode to 0,
 * which selects the mouse and keyboard path.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class StreetViewCamera : MonoBehaviour
{
    public float speed = 3.5f;
    private Quaternion offset = Quaternion.identity;
    public float clampAngle = 80f;
    private Vector2 dragStart = Vector2.zero;

    [Tooltip("Used on win/mac only")]
    public float speedModifier;
    private int inputMode;
    private float rotY, rotX;

    private bool leftKey, rightKey, upKey, downKey, dragging;

    private void Start()
    {
        inputMode = 0;

        // speedModifier is added once at start; 3.5 plus 1.5 gives 5.
        speed += speedModifier;
        Debug.Log("Input mode:::: " + inputMode);
    }


    /// <summary>
    /// Switches the gyro off for 0.1 s and back on, then locks landscape-left orientation and
    /// enables the compass.
    /// </summary>
    private System.Collections.IEnumerator ForceOn()
    {
        Input.gyro.enabled = false;

        yield return new WaitForSeconds(0.1f);

        Input.gyro.enabled = true;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Input.compass.enabled = true;
    }

    /// <summary>
    /// Polls the gyro attitude each frame for up to maxDuration seconds and stops as soon as a
    /// reading appears, logging either outcome.
    /// </summary>
    System.Collections.IEnumerator TryEnableGyro(float maxDuration)
    {
        float elapsedTime = 0;

        Debug.Log("trying gyro...");

        while (elapsedTime < maxDuration)
        {
            Quaternion attitude = Input.gyro.attitude;

            // An all-zero quaternion counts as no reading yet.
            if (attitude.x != 0 || attitude.y != 0 || attitude.z != 0 || attitude.w != 0)
            {
                Debug.Log("gyro valid value, bye");
                yield break;
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        Debug.Log("workaround");
    }

    private void Update()
    {
        // In mode 2 the else branch below still runs too, but its values are not applied, because
        // the rotation step at the end needs a mode below 1.
        if (inputMode == 2)
        {
            GyroModifyCameraNoCompass();
        }

        if (inputMode == 1)
        {
            GyroModifyCamera();
        }
        else
        {
            // Mouse axis deltas are scaled down by fixed divisors before use.
            float x = Input.GetAxis("Mouse X") / 1920f;
            float y = Input.GetAxis("Mouse Y") / 1080f;

            if (Input.GetMouseButtonUp(0))
            {
                dragging = false;
                dragStart = Vector2.zero;

                rotX = 0;
                rotY = 0;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                rotX = 0;
                rotY = 0;

                // dragStart holds the mouse delta from the press frame, not a screen position.
                dragStart = new Vector2(x, y);

                dragging = true;
            }

            if (dragging == true)
            {
                // The step is the change in delta since the press, times speed, divided by frame
                // time; speed 3.5, a change of 0.002 and 0.02 s give -0.35 degrees of yaw.
                rotX = (-speed * (x - dragStart.x)) / Time.deltaTime;
                rotY = (speed * (y - dragStart.y)) / Time.deltaTime;

                // When the delta equals dragStart, that axis stops and its reference is zeroed, so
                // later deltas are measured from zero.
                if (x == dragStart.x)
                {
                    rotX = 0;
                    dragStart.x = 0;
                }

                if (y == dragStart.y)
                {
                    rotY = 0;
                    dragStart.y = 0;
                }
            }

            // Each key's press and release are read on their own, so one key can be released in
            // the frame the other is pressed. Releasing either key clears rotX.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                leftKey = true;
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                leftKey = false;
                rotX = 0;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                rightKey = true;
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                rightKey = false;
                rotX = 0;
            }

            // A held arrow key overrides any drag value, and left wins over right; the step is
            // speed degrees per second.
            if (leftKey == true)
            {
                rotX = -speed * Time.deltaTime;
            }
            else if (rightKey == true)
            {
                rotX = speed * Time.deltaTime;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                upKey = true;
            }
            else if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                upKey = false;
                rotY = 0;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                downKey = true;
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                downKey = false;
                rotY = 0;
            }

            if (upKey == true)
            {
                // Up gives a negative pitch step, which tilts the view upward under Unity's x
                // rotation.
                rotY = -speed * Time.deltaTime;
            }
            else if (downKey == true)
            {
                rotY = speed * Time.deltaTime;
            }
        }

        if (inputMode < 1)
        {
            float pitch = Camera.main.transform.rotation.eulerAngles.x;

            // Euler x comes back in 0..360, so values from 270 up are made negative, for example
            // 350 becomes -10, before they are compared with the limit.
            if (pitch >= 270)
                pitch -= 360;

            // A step that would carry pitch past the limit is dropped whole. The test uses the
            // full rotY, though only half of it is applied below.
            if (pitch + rotY < -clampAngle | pitch + rotY > clampAngle) rotY = 0;

            Camera.main.transform.Rotate(Vector3.up, rotX);
            Camera.main.transform.Rotate(Vector3.right, rotY / 2);
            // Rotating by the negated current z angle removes the roll that the yaw and pitch
            // steps build up.
            Camera.main.transform.Rotate(Vector3.forward, -Camera.main.transform.rotation.eulerAngles.z);
        }
    }

    private static Quaternion GyroToUnity(Quaternion q)
    {
        // Converts the gyro's right-handed attitude into Unity's left-handed frame by negating z
        // and w.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    void GyroModifyCamera()
    {
        // offset is never reassigned in this class, so this sets the rotation to the converted
        // attitude.
        transform.rotation = offset * GyroToUnity(Input.gyro.attitude);
    }

    void GyroModifyCameraNoCompass()
    {
    }
}
