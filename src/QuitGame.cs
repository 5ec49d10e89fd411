/*
 * Exposes Application.Quit for UI events, which has no effect in the editor.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void Quit()
        => Application.Quit();
}
