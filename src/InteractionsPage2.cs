/*
 * Enables the thread button each time the player's MoveToPosition reports that it stopped walking,
 * and starts the thread's glow animation after threadGlowDelay seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InteractionsPage2 : MonoBehaviour
{
    [SerializeField]
    private Animator threadAnim;
    [SerializeField]
    private Button threadBtn;
    [SerializeField]
    private float threadGlowDelay;
    [SerializeField]
    private ParticleSystem ps;

    private GameManager gm;
    private MoveToPosition moveToPos;

    private void Start()
    {
        gm = FindObjectOfType<GameManager>();
        moveToPos = gm.player.GetComponent<MoveToPosition>();
        // The player may lack MoveToPosition; the same null check guards unsubscribing in
        // OnDestroy.
        if (moveToPos != null)
        {
            moveToPos.OnStoppedWalking += EnableButton;
        }

        // Reparenting makes the particle system follow the player as it moves.
        ps.transform.parent = gm.player.transform;
        StartCoroutine(ThreadGlow());        
    }

    private void OnDestroy()
    {
        if (moveToPos != null)
        {
            moveToPos.OnStoppedWalking -= EnableButton;
        }
    }

    private IEnumerator ThreadGlow()
    {
        yield return new WaitForSeconds(threadGlowDelay);
        threadAnim.SetTrigger("glow");
    }

    private void EnableButton()
    {
        threadBtn.interactable = true;
    }
}
