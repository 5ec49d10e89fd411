using UnityEngine.Splines;

/// <summary>
/// The raft's spline animator; Raft starts it with Play.
/// </summary>
public class CustomSplineAnimate : SplineAnimate
{
}
