/*
 * Keeps one music player alive across scene loads. It is muted whenever the GameManager's music
 * flag is off and destroyed once a scene outside the six listed ones becomes active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomepageMusic : MonoBehaviour
{

    void Start()
    {
        DontDestroyOnLoad(this);
        // A copy arriving with a later scene destroys itself, so the first player keeps playing.
        if (FindObjectsOfType(GetType()).Length > 1) Destroy(gameObject);
        if (!FindObjectOfType<GameManager>().music) GetComponent<AudioSource>().volume = 0;
    }

    void Update()
    {
        // Checked every frame, so switching music off mutes at once. Nothing here raises the
        // volume again.
        if (!FindObjectOfType<GameManager>().music) GetComponent<AudioSource>().volume = 0;
        if(SceneManager.GetActiveScene().name != "Dictionary")
        {
            if(SceneManager.GetActiveScene().name != "CreditsMenu")
            {
                if (SceneManager.GetActiveScene().name != "StartMenu")
                {
                    if (SceneManager.GetActiveScene().name != "HomePage")
                    {
                        if (SceneManager.GetActiveScene().name != "Game")
                        {
                            if (SceneManager.GetActiveScene().name != "ChaptersMenu")
                            {
                                Destroy(gameObject);
                            }
                        }
                    }   
                }
            }
        }
    }
}
