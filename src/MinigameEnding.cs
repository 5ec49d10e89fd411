/*
 * Plays the scripted finale after a win. StartSequence wakes the pandamom and pandababy
 * rigidbodies and starts a coroutine that waits until the player reaches meetingPos and makes all
 * three dance. It then walks them on at half speed, and the baby turns round once before everyone
 * stops. Reset stops that coroutine, restores the positions and scales that Start captured, and
 * turns material replacement off on all three.
 */
using Spine.Unity.Examples;
using UnityEngine;

public class MinigameEnding : MonoBehaviour
{
    [SerializeField] private Transform meetingPos;
    [SerializeField] private float distanceThreshold = 0.1f;

    [Header("Family")]
    [SerializeField] private Animator player;
    [SerializeField] private Animator pandamom;
    [SerializeField] private Animator pandababy;
    private Movement playerMovement, momMovement, babyMovement;

    private Coroutine meetCo;
    private Vector3 momStartPos, babyStartPos;
    private Vector3 momStartScale, babyStartScale;

    private void Awake()
    {
        playerMovement = player.GetComponent<Movement>();
        momMovement = pandamom.GetComponent<Movement>();
        babyMovement = pandababy.GetComponent<Movement>();
    }

    private void Start()
    {
        momStartPos = pandamom.transform.position;
        momStartScale = pandamom.transform.localScale;
        babyStartPos = pandababy.transform.position;
        babyStartScale = pandababy.transform.localScale;
    }

    public void StartSequence()
    {
        pandamom.GetComponent<Rigidbody2D>().WakeUp();
        pandababy.GetComponent<Rigidbody2D>().WakeUp();

        // The coroutine handle is kept so that Reset can stop the sequence partway.
        meetCo = StartCoroutine(WaitToMeet());
    }

    public void Reset()
    {
        if (meetCo != null)
        {
            StopCoroutine(meetCo);
        }

        momMovement.StopMoving();
        babyMovement.StopMoving();
        babyMovement.speed = Mathf.Abs(babyMovement.speed);
        pandamom.transform.position = momStartPos;
        pandamom.transform.localScale= momStartScale;
        pandababy.transform.position = babyStartPos;
        pandababy.transform.localScale = babyStartScale;

        player.GetComponent<MaterialReplacement>().replacementEnabled = false;
        pandamom.GetComponent<MaterialReplacement>().replacementEnabled = false;
        pandababy.GetComponent<MaterialReplacement>().replacementEnabled = false;
    }

    private System.Collections.IEnumerator WaitToMeet()
    {
        // Only the x distance is checked each frame; with the default threshold the player has to
        // come within 0.1 units of meetingPos.
        while (Mathf.Abs(player.transform.position.x - meetingPos.position.x) > distanceThreshold)
        {
            yield return null;
        }

        playerMovement.StopMoving();
        player.SetTrigger("dance");
        pandamom.SetTrigger("dance");
        pandababy.SetTrigger("dance");

        yield return new WaitForSeconds(2.5f);

        player.GetComponent<MaterialReplacement>().replacementEnabled = true;
        pandamom.GetComponent<MaterialReplacement>().replacementEnabled = true;
        pandababy.GetComponent<MaterialReplacement>().replacementEnabled = true;

        FlipSprite(pandamom.transform);

        playerMovement.StartMoving();
        momMovement.StartMoving();
        babyMovement.StartMoving();

        // StartMoving has just reset each speed to its initial value, so these lines send the baby
        // the other way and halve all three speeds, for example 5 to -2.5 for the baby. Only the
        // player's speed stops growing.
        babyMovement.InvertDirection();
        playerMovement.speed /= 2;
        playerMovement.IncreaseSpeed(false);
        momMovement.speed /= 2;
        babyMovement.speed /= 2;

        yield return new WaitForSeconds(1.55f);

        // After 1.55 s the baby is mirrored and its speed negated again, so it heads the same way
        // as the others.
        FlipSprite(pandababy.transform);
        babyMovement.InvertDirection();

        yield return new WaitForSeconds(12f);

        // All three stop 12 s after the baby turns, which ends the sequence.
        playerMovement.StopMoving();
        momMovement.StopMoving();
        babyMovement.StopMoving();
    }

    private void FlipSprite(Transform transf)
    {
        // Negating the x scale mirrors the object horizontally; doing it twice restores it.
        transf.localScale = new Vector3(-transf.localScale.x, transf.localScale.y, transf.localScale.z);
    }
}
