using System.Collections;
using UnityEngine;

/// <summary>
/// The page's UI: its next-page button glows to show that the page is done.
/// </summary>
public class UI : MonoBehaviour
{
    [SerializeField] private Animator nextButton;

    /// <summary>
    /// Glows after that many seconds; at 0 or less it glows at once.
    /// </summary>
    public void StartGlow(float seconds)
    {
        StartCoroutine(Glow(seconds));
    }

    private IEnumerator Glow(float seconds)
    {
        if (seconds > 0)
        {
            yield return new WaitForSeconds(seconds);
        }
        nextButton.SetBool("glow", true);
    }
}
