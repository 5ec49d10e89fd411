/*
 * Spins the object clockwise around Z at 90 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    private void Update()
        => transform.Rotate(0f, 0f, -90f * Time.deltaTime);
}
