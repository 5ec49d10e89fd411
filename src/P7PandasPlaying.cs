/*
 * Loops two pandas: one pushes while the other rolls out along z by rollDistance and back within
 * rollDuration, then they swap roles and repeat. Play sequences the push, roll and idle animator
 * calls after startDelay. Update moves whichever panda has isRolling set, and at the end of the
 * roll it resets that panda, swaps roles and restarts Play.
 */
using System.Collections;
using UnityEngine;

public class P7PandasPlaying : MonoBehaviour
{
    [SerializeField] private Animator pandaL;
    [SerializeField] private Animator pandaR;
    [SerializeField] private float rollDistance;
    [SerializeField] private float rollDuration;
    [SerializeField] private float startDelay;

    private Animator pandaPushing;
    private Animator pandaRolling;

    private Vector3 rollStart;
    private Vector3 rollEnd;
    private float currRollTime;

    void Start()
    {
        pandaPushing = pandaL;
        pandaRolling = pandaR;

        rollStart = pandaRolling.transform.position;
        rollEnd = GetRollEnd(rollStart, false);

        StartCoroutine(Play());
    }

    private void Update()
    {
        PandaRollMovement();
    }

    private IEnumerator Play()
    {
        yield return new WaitForSeconds(startDelay);
        pandaPushing.SetTrigger("push");
        yield return new WaitForSeconds(0.5f);
        pandaRolling.SetBool("isRolling", true);
        // Measured from when rolling starts, the pusher returns to idle 0.2 s before the roll
        // ends.
        yield return new WaitForSeconds(rollDuration - 0.2f);
        pandaPushing.SetTrigger("idle");
    }

    private void SwitchRoles()
    {
        if (pandaPushing == pandaL) {
            pandaPushing = pandaR;
            pandaRolling = pandaL;

            rollStart = pandaRolling.transform.position;
            // The left panda rolls toward negative z, the right one toward positive z.
            rollEnd = GetRollEnd(rollStart, true);
        }
        else
        {
            pandaPushing = pandaL;
            pandaRolling = pandaR;

            rollStart = pandaRolling.transform.position;
            rollEnd = GetRollEnd(rollStart, false);
        }
    }

    void PandaRollMovement()
    {
        // The Animator's isRolling bool also serves as the motion flag.
        if (!pandaRolling.GetBool("isRolling"))
        {
            return;
        }

        currRollTime += Time.deltaTime;

        // Doubling and ping-ponging makes one out-and-back trip. With rollDuration 2: t=0.5 gives
        // 0.5, t=1 gives 1 (at rollEnd), t=1.5 gives 0.5, and t=2 gives 0 (back at the start).
        var interpolationValue = Mathf.PingPong(Mathf.Clamp01(currRollTime / rollDuration) * 2f, 1f);
        pandaRolling.transform.position = Vector3.Lerp(rollStart, rollEnd, interpolationValue);

        if (currRollTime >= rollDuration)
        {
            // Snaps to the start to remove frame overshoot before the roles swap.
            pandaRolling.transform.position = rollStart;
            currRollTime = 0f;
            pandaRolling.SetBool("isRolling", false);
            SwitchRoles();
            StartCoroutine(Play());
        }
    }

    Vector3 GetRollEnd(Vector3 rollStart, bool isLeft)
    {
        if (isLeft)
        {
            return rollStart - new Vector3(0, 0, rollDistance);
        }
        return rollStart + new Vector3(0, 0, rollDistance);
    }
}
