/*
 * Runs one round of the minigame. It measures the player's x distance from the start against the
 * distance to the LevelEnd, and each frame it passes that progress to the background and the
 * progress bar. The round ends as a loss when the camera no longer sees the player, or as a win
 * when LevelEnd fires. The playing flag guards both endings, so only the first one takes effect.
 * RestartGame puts the player, camera, background, UI and ending back in their start state.
 */
using UnityEngine;

public class MinigameController : MonoBehaviour
{
    [SerializeField] private AudioSource music;
    [Space]
    public GameObject player;
    public float levelLength, levelProgression;

    private MinigameUI ui;
    private CameraMovement cameraMovement;
    private EdgeParallax background;
    private LevelEnd levelEnd;
    private MinigameEnding ending;

    private Movement playerMovement;
    private Vector3 playerStartPos, camStartPos;

    private float currPlayerDist;
    private bool playing = true;

    private Coroutine restartCo;

    private void Awake()
    {
        ui = FindObjectOfType<MinigameUI>();
        cameraMovement = FindObjectOfType<CameraMovement>();
        camStartPos = cameraMovement.transform.position;
        background = FindObjectOfType<EdgeParallax>();
        levelEnd = FindObjectOfType<LevelEnd>();
        ending = GetComponent<MinigameEnding>();
        playerMovement = player.GetComponent<Movement>();

        playerStartPos = player.transform.position;
        // Level length is the x gap from the player's start to the LevelEnd; a start at 0 and an
        // end at 200 give 200.
        levelLength = levelEnd.transform.position.x - playerStartPos.x;
    }

    private void Start()
    {
        playerMovement.StartMoving();
    }

    private void OnEnable()
    {
        levelEnd.OnLevelCompleted += WinGame;
    }

    private void OnDisable()
    {
        levelEnd.OnLevelCompleted -= WinGame;
    }

    private void Update()
    {
        if (!playing) return;

        if (!cameraMovement.IsPlayerVisible())
        {
            // Update goes on after a loss in the same frame, so the background and the bar still
            // get one last update.
            LoseGame();
        }

        currPlayerDist = player.transform.position.x - playerStartPos.x;

        // InverseLerp maps the distance to 0..1; 50 of 200 gives 0.25.
        levelProgression = Mathf.InverseLerp(0, levelLength, currPlayerDist);
        levelProgression = Mathf.Clamp01(levelProgression);

        background.UpdateBackground(levelProgression);
        ui.UpdateProgressBar(levelProgression);
    }

    private void WinGame()
    {
        if (!playing) return;

        playerMovement.EnableInput(false);
        playerMovement.ResetSpeed();

        ui.WinGame();
        // Clearing playing stops the Update loop and blocks a later LoseGame from overriding the
        // win.
        playing = false;

        cameraMovement.StopFollowing();
        ending.StartSequence();
    }

    private void LoseGame()
    {
        if (!playing) return;

        playerMovement.StopMoving();
        music.Stop();

        ui.LoseGame();
        playing = false;
    }

    public void RestartGame()
    {
        if (restartCo != null)
        {
            StopCoroutine(restartCo);
        }

        // A restart already running is stopped first, so only one routine resets the scene.
        restartCo = StartCoroutine(RestartRoutine());
    }

    private System.Collections.IEnumerator RestartRoutine()
    {
        levelProgression = 0;

        player.transform.position = playerStartPos;
        cameraMovement.transform.position = camStartPos;
        cameraMovement.StartFollowing();
        background.PlaceBackgrounds();

        ui.StartGame();

        // Positions are reset at once, but the ending reset, player input, movement, music and the
        // playing flag wait until after the next fixed update.
        yield return new WaitForFixedUpdate();

        ending.Reset();
        playerMovement.EnableInput(true);
        playerMovement.StartMoving();

        music.Play();
        playing = true;
    }
}
