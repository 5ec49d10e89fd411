/*
 * Listens to the mover and an optional Dwelling. Starting to move or finishing a dwell sets the
 * walking bool true, and stopping clears it. Reaching a target also clears it and fires either
 * that target's trigger or the default one. The bool's name comes from the isMoving field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Adds optional animations for specific target locations.
/// </summary>
[RequireComponent(typeof (Animator))]
[RequireComponent(typeof (MoveBetweenTargets))]
public class TargetAnimations : MonoBehaviour
{
    private Dictionary<int, string> targetTriggersDict;

    [SerializeField]
    private string isMoving = "isWalking";
    [SerializeField]
    private string defaultActionTrigger = "idle";
    [SerializeField]
    private List<TargetAnimationPair> targetTriggers = new List<TargetAnimationPair>();

    [System.Serializable]
    public class TargetAnimationPair
    {
        public int targetIndex;
        public string triggerName;
    }

    private Animator anim;
    private MoveBetweenTargets mover;
    private Dwelling dwelling;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        mover = GetComponent<MoveBetweenTargets>();
        dwelling = GetComponent<Dwelling>();

        // Duplicate targetIndex entries make ToDictionary throw, so each index may appear only
        // once.
        targetTriggersDict = targetTriggers.ToDictionary(pair => pair.targetIndex, pair => pair.triggerName);
    }

    /// <summary>
    /// Awake has already cached mover before OnEnable runs, and OnDisable removes the same handlers
    /// so toggling the component does not stack subscriptions.
    /// </summary>
    private void OnEnable()
    {
        mover.OnStoppedMoving += HandleStoppedMoving;
        mover.OnReachedTarget += HandleReachedTarget;
        mover.OnStartedMoving += HandleStartedMoving;
        if(dwelling)
        {
            // Dwell completion means the mover resumes, so it is handled like starting to move.
            dwelling.OnDwellComplete += HandleStartedMoving;
        }
    }

    private void OnDisable()
    {
        mover.OnStoppedMoving -= HandleStoppedMoving;
        mover.OnReachedTarget -= HandleReachedTarget;
        mover.OnStartedMoving -= HandleStartedMoving;
        if(dwelling)
        {
            dwelling.OnDwellComplete -= HandleStartedMoving;
        }
    }

    private void HandleStartedMoving()
    {
        anim.SetBool(isMoving, true);
    }

    private void HandleStoppedMoving()
    {
        anim.SetBool(isMoving, false);
    }

    private void HandleReachedTarget()
    {
        anim.SetBool(isMoving, false);

        // IndexOf returns the first match, so a Transform listed twice always maps to its earlier
        // index.
        int targetIndex = mover.movePoints.IndexOf(mover.CurrentTarget);
        string trigger = defaultActionTrigger;

        if (targetTriggersDict.TryGetValue(targetIndex, out string specificTrigger))
        {
            trigger = specificTrigger;
        }

        anim.SetTrigger(trigger);
    }
}
