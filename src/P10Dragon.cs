/*
 * Holds the dragon at a point on its spline until Fly fires the fly trigger, starts the fire and
 * plays the spline animation. When flip is set, Update converts the animation's progress into knot
 * units and faces the sprite right near knot 0 and left near knot 2.
 */
using UnityEngine;
using UnityEngine.Splines;

public class P10Dragon : MonoBehaviour
{
    [SerializeField] private Animator dragon;

    [Header("Sprite")]
    [SerializeField] private bool flip;
    [SerializeField] private float flipThreshold = 0.1f;

    private Fireball fireball;
    
    private SplineAnimate splineAnimate;
    private Spline spline;

    /// <summary>
    /// Paired flags: passing one knot arms the other, so each flip happens once per pass instead of
    /// every frame near the knot.
    /// </summary>
    private bool passedStartKnot;
    private bool passedEndKnot;

    private void Awake()
    {
        fireball = GetComponentInChildren<Fireball>();
        splineAnimate = GetComponent<SplineAnimate>();
        spline = splineAnimate.Container.Spline;
    }

    private void Start()
    {
        // Starts a quarter of the way along the container's spline by normalized position.
        transform.position = splineAnimate.Container.EvaluatePosition(.25f);
    }

    public void Idle()
    {
        dragon.Play("App China - Page 10 Idle");
    }

    public void Glow()
    {
        dragon.SetTrigger("glow");
    }

    public void Fly()
    {
        dragon.SetTrigger("fly");
        fireball.StartFire();
        splineAnimate.Play();
    }

    private void Update()
    {
        if (!flip)
        {
            return;
        }

        float progress = splineAnimate.NormalizedTime;

        if (!passedStartKnot && HasPassedKnot(progress, 0, flipThreshold))
        {
            transform.localScale = new Vector3(1, 1, 1);
            passedStartKnot = true;
            passedEndKnot = false;
        }

        if (!passedEndKnot && HasPassedKnot(progress, 2, flipThreshold))
        {
            transform.localScale = new Vector3(-1, 1, 1);
            passedStartKnot = false;
            passedEndKnot = true;
        }
    }

    private bool HasPassedKnot(float normalizedTime, int knotIndex, float threshold)
    {
        float knotTime = SplineUtility.ConvertIndexUnit(spline, normalizedTime, PathIndexUnit.Normalized, PathIndexUnit.Knot);
        // E.g. a threshold of 0.1 counts knot times from 1.9 to 2.1 as passing knot 2.
        return Mathf.Abs(knotTime - knotIndex) <= threshold;
    }
}
