using UnityEngine;

/// <summary>
/// The game's settings, kept across scene loads; any later copy destroys itself in Awake.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum Language { Portuguese, English }

    public bool gender; // Boy false, girl true
    public Language language;
    public bool music = true;
    public bool narrations = true;
    public int saveFile;
    public bool customNarration;

    private static GameManager instance;
    private GameObject currentPlayer;

    /// <summary>
    /// The current scene's player, the object tagged "Player".
    /// </summary>
    public GameObject player => currentPlayer != null ? currentPlayer : currentPlayer = GameObject.FindWithTag("Player");

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
