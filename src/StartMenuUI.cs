using UnityEngine;

/// <summary>
/// The start menu's narration choice: the recorded narrations and the narrator's own.
/// </summary>
public class StartMenuUI : MonoBehaviour
{
    public GameObject[] records;
    public GameObject narratorBtn;
    public Sprite on, off;
    public GameManager gm;

    private void Start()
    {
        gm = FindObjectOfType<GameManager>();
    }
}
