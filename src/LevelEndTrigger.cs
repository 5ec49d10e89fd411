/*
 * Calls the UI's StartGlow with secondsUntilGlow each time a collider tagged Player enters this
 * object's 2D trigger, including repeated entries.
 */
using UnityEngine;

public class LevelEndTrigger : MonoBehaviour
{
    private UI ui;
    [SerializeField] private float secondsUntilGlow = 0.7f;

    void Start()
    {
        ui = FindObjectOfType<UI>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            ui.StartGlow(secondsUntilGlow);
        }
    }
}
