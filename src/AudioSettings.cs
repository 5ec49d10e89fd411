/*
 * Drives an audio settings panel whose second and third children are the narration and music
 * buttons. ToggleButtonsDisplay shows or hides both buttons together. Each audio toggle forwards
 * to AudioMaster and then redraws both icons from the GameManager's narrations and music flags,
 * read after the call.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettings : MonoBehaviour
{
    [SerializeField] private Sprite muteOn, muteOff, narrationOn, narrationOff;
    
    private Button narrationBtn, musicBtn;
    /// <summary>
    /// Starts false, so the first ToggleButtonsDisplay call activates both buttons.
    /// </summary>
    private bool buttonsActive = false;
    private GameManager gm;
    private AudioMaster audioMaster;

    private void Awake()
    {
        // Child 0 is skipped, and children 1 and 2 must carry Button components.
        narrationBtn = transform.GetChild(1).GetComponent<Button>();
        musicBtn = transform.GetChild(2).GetComponent<Button>();
    }

    private void Start()
    {
        audioMaster = FindObjectOfType<AudioMaster>();
        gm = FindObjectOfType<GameManager>();
        SetSprites();
    }

    public void ToggleButtonsDisplay()
    {
        buttonsActive = !buttonsActive;
        narrationBtn.gameObject.SetActive(buttonsActive);
        musicBtn.gameObject.SetActive(buttonsActive);
    }

    public void ToggleNarration()
    {
        audioMaster.ToggleNarration();
        SetSprites();
    }

    public void ToggleMusic()
    {
        audioMaster.Toggle();
        SetSprites();
    }

    private void SetSprites()
    {
        if (gm.narrations)
            narrationBtn.GetComponent<Image>().sprite = narrationOn;
        else
            narrationBtn.GetComponent<Image>().sprite = narrationOff;

        // When music is true the button shows the muteOn sprite, otherwise muteOff.
        if (gm != null && gm.music)
            musicBtn.GetComponent<Image>().sprite = muteOn;
        else
            musicBtn.GetComponent<Image>().sprite = muteOff;
    }
}
