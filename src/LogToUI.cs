/*
 * Copies every Unity log message into the first TMP_Text under this object, listening only while
 * the component is enabled.
 */
using TMPro;
using UnityEngine;

public class LogToUI : MonoBehaviour
{
    [SerializeField] private bool ShowLogString = true;
    [SerializeField] private bool ShowStackTrace = true;

    private void OnEnable()
    {
        Application.logMessageReceived += DisplayLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= DisplayLog;
    }

    private void DisplayLog(string logString, string stackTrace, LogType type)
    {
        // The text only grows: each message adds a "- " line and, if enabled, its stack trace
        // after ">>> ". Nothing removes old entries.
        TMP_Text debugMessage = GetComponentInChildren<TMP_Text>();

        if (ShowLogString)
        {
            debugMessage.text = debugMessage.text + "\n- " + logString;
        }
        if (ShowStackTrace)
        {
            debugMessage.text = debugMessage.text + "\n>>> " + stackTrace;
        }
    }
}
