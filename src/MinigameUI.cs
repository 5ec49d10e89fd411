/*
 * Controls the minigame HUD. StartGame hides the game-over panel and the restart button and
 * empties the progress bar. LoseGame shows the panel, WinGame shows the restart button 11 seconds
 * later, and UpdateProgressBar fills the bar while a background image fills the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameUI : MonoBehaviour
{
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private Button restartBtn;
    [SerializeField] private GameObject hand;
    [SerializeField] private Image progressBar;
    
    private Image progressBarBg;

    private bool hasClicked;

    private void Awake()
    {
        // The background fill image comes from the progress bar's first child.
        progressBarBg = progressBar.transform.GetChild(0).GetComponent<Image>();
    }

    private void Start()
    {
        StartGame();
    }

    public void StartGame()
    {
        gameOverPanel.SetActive(false);
        restartBtn.gameObject.SetActive(false);
        progressBar.fillAmount = 0;
        progressBarBg.fillAmount = 1;

        // The hand prompt comes back on each start until a click or a Space press has been seen
        // while it was showing.
        if (!hasClicked)
        {
            StartCoroutine(EnableHand());
        }
    }

    public void LoseGame()
    {
        gameOverPanel.SetActive(true);
        hand.SetActive(false);
    }

    public void WinGame()
    {
        StartCoroutine(EnableWinUI());
    }

    public void UpdateProgressBar(float t)
    {
        progressBar.fillAmount = t;
        progressBarBg.fillAmount = 1 - t;
    }

    private System.Collections.IEnumerator EnableHand()
    {
        hand.SetActive(true);

        while (!Input.GetMouseButtonDown(0) && !Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        // hasClicked is set only if the hand is still showing; LoseGame hides it, so a loss before
        // any press leaves the flag unset.
        if (hand.activeSelf)
        {
            hasClicked = true;
        }

        hand.SetActive(false);
    }

    private System.Collections.IEnumerator EnableWinUI()
    {
        yield return new WaitForSeconds(11);

        restartBtn.gameObject.SetActive(true);
    }
}
