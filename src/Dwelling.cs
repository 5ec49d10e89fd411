using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Adds the ability the specified amount of time at targets when movement is enabled. 
/// Can set minimum and maximum randomized dwell time, with optional overrides for individual targets.
/// </summary>
[RequireComponent(typeof(MoveBetweenTargets))]
public class Dwelling : MonoBehaviour
{
    public bool enableDwellTime;

    [Tooltip("Default dwell time")]
    [SerializeField]
    private Vector2 dwellTimeRange = new Vector2(.5f, 2f);

    [Header("Target Overrides")]
    [SerializeField]
    private List<TargetDwellTime> customDwellTimes = new List<TargetDwellTime>();
    private Dictionary<int, float> dwellTimesDict;

    private MoveBetweenTargets mover;

    private bool isDwelling;
    public bool IsDwelling => isDwelling;

    private float dwellTimer;
    private float currentDwellTime;

    public event Action OnDwellComplete;

    [Serializable]
    public class TargetDwellTime
    {
        public int targetIndex;
        public float dwellTime;
    }

    private void Start()
    {
        mover = GetComponent<MoveBetweenTargets>();
        mover.OnReachedTarget += StartDwelling;
        mover.OnStartedMoving += CancelDwelling;

        // Throws in Start if two overrides share a target index.
        dwellTimesDict = customDwellTimes.ToDictionary(pair => pair.targetIndex, pair => pair.dwellTime);
    }

    private void OnDestroy()
    {
        mover.OnReachedTarget -= StartDwelling;
        mover.OnStartedMoving -= CancelDwelling;
    }

    private void Update()
    {
        if (!isDwelling)
        {
            return;
        }

        dwellTimer += Time.deltaTime;
        if (dwellTimer >= currentDwellTime)
        {
            StopDwelling();
        }
    }

    /// <summary>
    /// Picks this stop's dwell time: an override for the target index if one exists, otherwise a
    /// random value in [x, y).
    /// </summary>
    public void StartDwelling()
    {
        if (!enableDwellTime)
        {
            return;
        }
        
        isDwelling = true;
        dwellTimer = 0f;

        // Determine dwell time for the current target
        int targetIndex = -1;
        // The mover resolves CurrentTarget from its index, so IndexOf returns the first match when
        // the same Transform is listed twice.
        if (mover.CurrentTarget != null && mover.movePoints != null)
        {
            targetIndex = mover.movePoints.IndexOf(mover.CurrentTarget);
        }

        // Check if there's a custom dwell time for this target
        if (targetIndex != -1 && dwellTimesDict.TryGetValue(targetIndex, out float customDwellTime))
        {
            currentDwellTime = customDwellTime;
            return;
        }
        
        currentDwellTime = UnityEngine.Random.Range(dwellTimeRange.x, dwellTimeRange.y);
    }

    /// <summary>
    /// Ends the dwell and fires OnDwellComplete, which advances the mover to its next target.
    /// </summary>
    public void StopDwelling()
    {
        isDwelling = false;
        OnDwellComplete?.Invoke();
    }

    /// <summary>
    /// Runs from OnStartedMoving: ends any dwell without completing it, so the mover goes to
    /// target 0 first.
    /// </summary>
    private void CancelDwelling()
    {
        isDwelling = false;
    }
}
