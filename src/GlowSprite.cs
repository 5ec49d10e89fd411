/*
 * Drives a glow animation: Awake keeps the first Animator it finds on a child object, skipping any
 * on this object, and Glow sets that Animator's "glow" bool.
 */
using UnityEngine;

public class GlowSprite : MonoBehaviour
{
    private Animator glow;

    private void Awake()
    {
        Animator[] anims = GetComponentsInChildren<Animator>();
        
        foreach (Animator anim in anims)
        {
            if (anim.gameObject != gameObject)
            {
                glow = anim;
                break;
            }
        }
    }

    public void Glow(bool shouldGlow)
    {
        glow.SetBool("glow", shouldGlow);
    }
}
