/*
 * At Start, adds the scene's SoundButton.PlaySound as a click listener to every button listed in
 * the inspector, so each of those clicks plays that sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BttSoundController : MonoBehaviour
{
    [SerializeField] private List<Button> buttonsWithSound = new List<Button>();
    private SoundButton soundButton;

    private void Start()
    {
        soundButton = FindObjectOfType<SoundButton>();

        foreach(Button b in buttonsWithSound)
        {
            b.onClick.AddListener(soundButton.PlaySound);
        }
    }

}
