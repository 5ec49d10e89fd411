/*
 * Makes the Button on this same object interactable again after a delay in seconds given by the
 * caller, for example through a UI event argument.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReenableButtonAfterDelay : MonoBehaviour
{
    private Button button;

    private void Awake()
        => button = GetComponent<Button>();

    public void ReenableButton(float delay)
    {
        if (button == null)
            Debug.LogError("Object does not have a button.");

        StartCoroutine(WaitToReenableButton(delay));
    }

    private IEnumerator WaitToReenableButton(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Only sets interactable to true, so whatever disabled the button is expected to run
        // before this.
        button.interactable = true;
    }
}
