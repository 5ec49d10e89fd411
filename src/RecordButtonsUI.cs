/*
 * Handles a click on the record button with index r in the start menu: every other record and the
 * narrator button are set to the off sprite with red labels, record r gets the on sprite and
 * customWhite labels, then r+1 is stored as the save file, custom narration is turned on and the
 * click sound plays. StartMenuUI and SoundButton are found in Start, so clicks rely on Start
 * having run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RecordButtonsUI : MonoBehaviour, IPointerClickHandler
{
    public int r;
    public StartMenuUI sMUI;

    private SoundButton soundButton;
    Color customRed = new Color(245f / 255f, 95f / 255f, 88f / 255f, 1);
    Color customWhite = new Color(243f / 255f, 216f / 255f, 143f / 255f, 1);

    private void Start()
    {
        sMUI = FindObjectOfType<StartMenuUI>();
        soundButton = FindObjectOfType<SoundButton>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        for (int i = 0; i < sMUI.records.Length; i++)
        {
            if (i != r)
            {
                sMUI.records[i].GetComponent<Image>().sprite = sMUI.off;
                // Records with more than two children keep their labels at children 1 and 2; the
                // rest keep them at children 0 and 1.
                if (sMUI.records[i].transform.childCount > 2)
                {
                    sMUI.records[i].transform.GetChild(1).GetComponent<Text>().color = customRed;
                    sMUI.records[i].transform.GetChild(2).GetComponent<Text>().color = customRed;
                }
                else
                {
                    sMUI.records[i].transform.GetChild(0).GetComponent<Text>().color = customRed;
                    sMUI.records[i].transform.GetChild(1).GetComponent<Text>().color = customRed;
                }
            }

            sMUI.narratorBtn.transform.GetChild(0).GetComponent<Text>().color = customRed;
            sMUI.narratorBtn.GetComponent<Image>().sprite = sMUI.off;

            sMUI.records[r].GetComponent<Image>().sprite = sMUI.on;
            if (sMUI.records[r].transform.childCount > 2)
            {
                sMUI.records[r].transform.GetChild(1).GetComponent<Text>().color = customWhite;
                sMUI.records[r].transform.GetChild(2).GetComponent<Text>().color = customWhite;
            }
            else
            {
                sMUI.records[r].transform.GetChild(0).GetComponent<Text>().color = customWhite;
                sMUI.records[r].transform.GetChild(1).GetComponent<Text>().color = customWhite;
            }
        }
        // Example: clicking record 0 stores save file 1, so save files count from 1.
        sMUI.gm.saveFile = r+1;
        sMUI.gm.customNarration = true;
        soundButton.PlaySound();
    }
}
