/*
 * At Start, shows the Portuguese credits page when the GameManager language is Portuguese and the
 * English page otherwise. Closing loads the HomePage scene, and OpenURL hands a link to the
 * platform.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsPage : MonoBehaviour
{
    public GameObject en, pt;

    private void Start()
    {
        // Portuguese shows the pt page; any other language shows en.
        if (FindObjectOfType<GameManager>().language == GameManager.Language.Portuguese)
        {
            en.SetActive(false);
            pt.SetActive(true);
        }
        else
        {
            en.SetActive(true);
            pt.SetActive(false);
        }
    }

    public void CloseCredits()
    {
        SceneManager.LoadScene("HomePage");
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
