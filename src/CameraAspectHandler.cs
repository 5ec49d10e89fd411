using UnityEngine;

public class CameraAspectHandler : MonoBehaviour
{
    //Helps calibrate game design for 16/9 ratio devices
    public bool touchToMouse = true;//Allow mouse interaction with touch input
    public bool allowSleep = true;//Toggle for phone sleep allowance
    public float ratio = 16f/9f;//Preferred aspect ratio

    // Awake is called when the script instance is being loaded
    private void Awake()
    {
        // Finds current ratio, normalized to the preferred one
        float currentNum = (float)Screen.width / Screen.height / ratio;

        Camera cam = GetComponent<Camera>();
        Rect cameraRect = cam.rect; //Camera state

        //Sets camera to fit in screen
        if (currentNum < 1f) //* 16:9 ALTERNATING BLACK LINES ON TOP/BOTTOM
        {
            cameraRect.width = 1f;
            cameraRect.height = currentNum;
            cameraRect.x = 0f;
            cameraRect.y = (1f - currentNum) / 2f;
        }
        else //* 4:3 ALTERNATING BLACK BARS ON LEFT/RIGHT
        {
            // Example: 2340x1080 gives currentNum 1.219, so width 0.82 and x 0.09.
            float viewportWidth = 1f / currentNum;

            cameraRect.width = viewportWidth;
            cameraRect.height = 1f;
            cameraRect.x = (1f - viewportWidth) / 2f;
            cameraRect.y = 0f;
        }
        // Rect is a struct copy, so it must be assigned back to take effect.
        cam.rect = cameraRect; //Setting camera values to match phone ratio

        if (Input.simulateMouseWithTouches != touchToMouse)
        {
            Input.simulateMouseWithTouches = touchToMouse; //Updates touch conversion setting on startup
        }

        Screen.sleepTimeout = allowSleep ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;//Ignores auto pause settings when off
    }
}
