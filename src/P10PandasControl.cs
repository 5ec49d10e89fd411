/*
 * Sets Animator bools on one big panda and a list of small pandas; Click and Glow only ever set
 * true, so nothing here undoes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class P10PandasControl : MonoBehaviour
{
    [SerializeField] private Animator bigPandaAnimator;
    [SerializeField] private List<Animator> smallPandasAnimators;

    public void Click()
    {
        bigPandaAnimator.SetBool("jump", true);

        smallPandasAnimators.ForEach(animator => 
        {
            animator.SetBool("hide", true);
        });
    }

    public void Dance(bool shouldDance)
    {
        bigPandaAnimator.SetBool("dance", shouldDance);

        smallPandasAnimators.ForEach(animator => 
        {
            animator.SetBool("dance", shouldDance);
        });
    }

    public void Peek(bool shouldPeek)
    {
        bigPandaAnimator.SetBool("peek", shouldPeek);
        // Only the first small panda peeks, so the list needs at least one entry.
        smallPandasAnimators[0].SetBool("peek", shouldPeek);
    }

    public void Glow()
    {
        bigPandaAnimator.SetBool("glow", true);
    }
}
