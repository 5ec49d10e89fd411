/*
 * Scales the character from 1 down to 0.4 over the first ten seconds of its spline animation. It
 * switches from walk to idle once elapsed time reaches the spline's duration.
 */
using UnityEngine;
using UnityEngine.Splines;

/// <summary>
/// This class is used to move the player around in cutscenes.
/// </summary>
public class MoveTo : MonoBehaviour
{
    public bool walkEnd;

    private Animator anim;
    private SplineAnimate sp;

    void Start()
    {
        // Cache
        anim = GetComponent<Animator>();
        anim.SetTrigger("walk");
        sp = GetComponent<SplineAnimate>();
    }

    void Update()
    {
        float scale = ConvertScale(0, 10, 1, .4f, sp.ElapsedTime);
        transform.localScale = new Vector3(scale, scale, scale);

        if (sp.ElapsedTime >= sp.Duration)
        {
            anim.SetTrigger("idle");
            walkEnd = true;
        }

    }

    /// <summary>
    /// Linear remap: elapsed 5 in 0..10 gives 5 * -0.6 / 10 + 1 = 0.7. Values outside the range
    /// extrapolate rather than clamp.
    /// </summary>
    public  static float ConvertScale(float originalStart, float originalEnd, float newStart, float newEnd, float value) {
        var originalRange = originalEnd - originalStart;
        var newRange = newEnd - newStart;
        return (value - originalStart) * newRange / originalRange + newStart;
    }
}
