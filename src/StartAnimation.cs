/*
 * At Start, applies target once to this object's Animator, either as a trigger or by playing the
 * state with that name, depending on startMode. An empty target does nothing.
 */
using UnityEngine;

public class StartAnimation : MonoBehaviour
{
    [Tooltip("Name of the trigger or the animation state.")]
    [SerializeField] private string target = "";
    [SerializeField] private AnimationStartMode startMode;
    
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(target))
        {
            if (startMode == AnimationStartMode.Trigger)
            {
                animator.SetTrigger(target);
            }
            else
            {
                // Animator.Play jumps directly to the named state without a transition.
                animator.Play(target);
            }
        }
    }

    public enum AnimationStartMode
    {
        Trigger,
        StateName,
    }
}
