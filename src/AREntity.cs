/*
 * Drives one character in the AR scene. Each click on its collider stops its current action,
 * advances through its action list, plays the new action's animation and clip, and announces the
 * start through the shared ARInteractionManager. Entities react by character kind to starts from
 * others. A fan start instead begins a per-frame check of whether this entity stands in the
 * performer's wind cone. A click that hits no collider raises the manager's global action, which
 * is answered with a laugh, a zap or a faint. On enable the entity catches up with actions that
 * are still active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ActionAudioMap
{
    /// <summary>
    /// Inspector row pairing an action with the clip played for it; Awake folds the list into
    /// actionAudio.
    /// </summary>
    public CharacterAction action;
    public AudioClip clip;
}

public class AREntity : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private Character character;
    [SerializeField] private GameObject effect;

    /// <summary>
    /// Must hold at least one entry, because OnDisable and OnMouseDown index it directly through
    /// currActionIx.
    /// </summary>
    [SerializeField] private List<CharacterAction> actions = new List<CharacterAction>();

    [SerializeField] private List<ActionAudioMap> actionAudioList = new List<ActionAudioMap>();
    /// <summary>
    /// Lookup used by HandleActionAudio. Reaction keys such as Dance, Afraid, Spook and Wind need
    /// rows of their own, or those reactions stay silent.
    /// </summary>
    private Dictionary<CharacterAction, AudioClip> actionAudio = new Dictionary<CharacterAction, AudioClip>();

    private enum Character { Boy, Girl, Animal, Antagonist }

    private ARInteractionManager interactionManager;
    /// <summary>
    /// Index of the action this entity is treated as performing. OnEnable resets it to 0 without
    /// playing that action.
    /// </summary>
    private int currActionIx;

    private Coroutine windCo;
    /// <summary>
    /// Makes CheckForWind react only when entering or leaving the cone, not on every frame.
    /// </summary>
    private bool isInWind;

    private void Awake()
    {
        interactionManager = FindObjectOfType<ARInteractionManager>();
        // Built here, before the first OnEnable catches up with active actions and plays their
        // sounds. ToDictionary throws on a duplicate action in the inspector list, so each action
        // may have only one clip.
        actionAudio = actionAudioList.ToDictionary(x => x.action, x => x.clip);
    }

    private void OnEnable()
    {
        interactionManager.OnActionStarted += ReactToAction;
        interactionManager.OnActionStopped += StopReacting;
        interactionManager.OnGlobalAction += ReactToGlobalAction;
        currActionIx = 0;

        ReactToActiveActions();
    }

    private void OnDisable()
    {
        if (effect != null) effect.SetActive(false);
        if (audioSource != null) audioSource.Stop();
        // Lets listeners end their reactions to this entity and has the manager drop its entry
        // before the handlers are unsubscribed.
        interactionManager.BroadcastActionStopped(this, actions[currActionIx]);
        interactionManager.OnActionStarted -= ReactToAction;
        interactionManager.OnActionStopped -= StopReacting;
        interactionManager.OnGlobalAction -= ReactToGlobalAction;
    }

    private void OnMouseDown()
    {
        // The stop goes out before the index changes, so listeners receive the action that was
        // really running. Because StopReacting does not filter the performer, it may also reset
        // this entity to idle before PerformAction sets the new trigger.
        interactionManager.BroadcastActionStopped(this, actions[currActionIx]);
        NextAction();
        PerformAction();
        interactionManager.BroadcastActionStarted(this, actions[currActionIx]);
    }

    /// <summary>
    /// Increments first and then wraps: with three actions and index 2, ++ gives 3 and 3 % 3 gives
    /// 0.
    /// </summary>
    private void NextAction() => currActionIx = ++currActionIx % actions.Count;

    private void PerformAction()
    {
        Debug.Log($"{name} action: {actions[currActionIx]}");

        // Cleared first, so the effect stays visible only for UseFan, which needs effect assigned
        // because that case enables it without a null check.
        if (effect != null) effect.SetActive(false);

        switch (actions[currActionIx])
        {
            case CharacterAction.Idle:
                animator.SetTrigger("idle");
                break;
            case CharacterAction.PlayInstrument:
                animator.SetTrigger("instrument");
                break;
            case CharacterAction.UseFan:
                animator.SetTrigger("object");
                effect.SetActive(true);
                break;
            case CharacterAction.RingGong:
                StartCoroutine(FlipSpriteFor(1.0f));
                animator.SetTrigger("gong");
                break;
            case CharacterAction.Laugh:
                animator.SetTrigger("laugh");
                break;
            case CharacterAction.Attack:
                animator.SetTrigger("attack");
                break;
            case CharacterAction.Sleep:
                animator.SetTrigger("sleep");
                break;
            case CharacterAction.Eat:
                animator.SetTrigger("eat");
                break;
        }

        HandleActionAudio(actions[currActionIx]);
    }

    /// <summary>
    /// Receives every stop, this entity's own included, and undoes only the looping or lingering
    /// reactions. Other actions leave the animator as it is.
    /// </summary>
    private void StopReacting(AREntity performer, CharacterAction action)
    {
        switch (action)
        {
            case CharacterAction.PlayInstrument:
            case CharacterAction.Attack:
                animator.SetTrigger("idle");
                audioSource.Stop();
                break;

            case CharacterAction.UseFan:
                if (windCo != null) StopCoroutine(windCo);
                isInWind = false;
                animator.SetTrigger("idle");
                audioSource.Stop();
                break;
        }
    }


    private void ReactToAction(AREntity performer, CharacterAction action)
    {
        if (performer == this) return;

        Debug.Log($"{character} reacting to event");

        if (effect != null) effect.SetActive(false);
        
        if (windCo != null)
        {
            StopCoroutine(windCo);
            isInWind = false;
        }


        // A fan start gets no immediate reaction; CheckForWind decides each frame whether to call
        // TriggerFanReaction.
        if (action == CharacterAction.UseFan)
        {
            windCo = StartCoroutine(CheckForWind(performer));
            return;
        }

        switch (character)
        {
            case Character.Boy:
                EventReactionBoy(action);
                break;
            case Character.Girl:
                EventReactionGirl(action);
                break;
            case Character.Animal:
                EventReactionAnimal(action);
                break;
            case Character.Antagonist:
                EventReactionAntagonist(action);
                break;
        }
    }

    /// <summary>
    /// Humans laugh. The animal's effect, which must carry an Animator, plays zap, and the animal's
    /// own zap follows half a second later. The antagonist faints.
    /// </summary>
    private void ReactToGlobalAction()
    {
        if (effect != null) effect.SetActive(false);

        if (windCo != null)
            StopCoroutine(windCo);

        switch (character)
        {
            case Character.Boy:
            case Character.Girl:
                animator.SetTrigger("laugh");
                HandleActionAudio(CharacterAction.Laugh);
                break;

            case Character.Animal:
                StartCoroutine(DelayedTrigger("zap", 0.5f));
                effect.SetActive(true);
                effect.GetComponent<Animator>().SetTrigger("zap");
                audioSource.Stop();
                break;

            case Character.Antagonist:
                animator.SetTrigger("faint");
                audioSource.Stop();
                break;
        }
    }


    /// <summary>
    /// Only these three actions get a reaction. Dance audio and the spook animation each start 0.5
    /// s late, while the spook sound plays at once.
    /// </summary>
    private void EventReactionDefault(CharacterAction action)
    {
        switch (action)
        {
            case CharacterAction.PlayInstrument:
                animator.SetTrigger("dance");
                HandleActionAudio(CharacterAction.Dance,0.5f);
                break;
            case CharacterAction.Attack:
                animator.SetTrigger("afraid");
                HandleActionAudio(CharacterAction.Afraid);
                break;
            case CharacterAction.RingGong:
                StartCoroutine(DelayedTrigger("spook", 0.5f));
                HandleActionAudio(CharacterAction.Spook);
                break;
        }
    }

    /// <summary>
    /// Always stops the current sound first, so an action with no mapped clip silences the entity.
    /// delay is passed to PlayDelayed in seconds.
    /// </summary>
    private void HandleActionAudio(CharacterAction action, float delay = 0f)
    {
        audioSource.loop = false;
        audioSource.Stop();

        if (actionAudio.TryGetValue(action, out var clip))
        {
            audioSource.clip = clip;
            if (action == CharacterAction.UseFan || action == CharacterAction.PlayInstrument)
            {
                audioSource.loop = true;
            }
            audioSource.PlayDelayed(delay);
        }
    }

    /// <summary>
    /// Replays one reaction, picking UseFan before Attack before PlayInstrument. Among several
    /// performers of the same action, the first in dictionary enumeration wins.
    /// </summary>
    private void ReactToActiveActions()
    {
        var activeActions = interactionManager.GetActiveActions();

        // Check for UseFan first
        foreach (var entry in activeActions)
        {
            if (entry.Value == CharacterAction.UseFan)
            {
                ReactToAction(entry.Key, CharacterAction.UseFan);
                return;
            }
        }

        // Then check for Attack
        foreach (var entry in activeActions)
        {
            if (entry.Value == CharacterAction.Attack)
            {
                ReactToAction(entry.Key, CharacterAction.Attack);
                return;
            }
        }

        // Then check for PlayInstrument (dance scenario)
        foreach (var entry in activeActions)
        {
            if (entry.Value == CharacterAction.PlayInstrument)
            {
                ReactToAction(entry.Key, CharacterAction.PlayInstrument);
                return;
            }
        }
    }
    /// <summary>
    /// The UseFan branch is reached only through TriggerFanReaction, since ReactToAction hands fan
    /// starts to CheckForWind.
    /// </summary>
    private void EventReactionBoy(CharacterAction action)
    {
        if (action == CharacterAction.UseFan)
        {
            animator.SetTrigger("stumble");
            HandleActionAudio(CharacterAction.Wind);
        }
        else
        {
            EventReactionDefault(action);
        }
    }

    private void EventReactionGirl(CharacterAction action)
    {
        EventReactionDefault(action);
    }

    private void EventReactionAnimal(CharacterAction action)
    {
        switch (action)
        {
            case CharacterAction.UseFan:
                animator.SetTrigger("roll");
                HandleActionAudio(CharacterAction.Wind);
                break;
            case CharacterAction.Attack:
                animator.SetTrigger("attack");
                HandleActionAudio(CharacterAction.Attack);
                break;
            default:
                EventReactionDefault(action);
                break;
        }
    }

    private void EventReactionAntagonist(CharacterAction action)
    {
        if (action == CharacterAction.UseFan)
        {
            animator.SetTrigger("cold");
            HandleActionAudio(CharacterAction.Wind);
        }
        else EventReactionDefault(action);
    }

    private System.Collections.IEnumerator FlipSpriteFor(float duration)
    {
        Vector3 originalScale = animator.transform.localScale;
        Vector3 flippedScale = new Vector3(-originalScale.x, originalScale.y, originalScale.z);
        animator.transform.localScale = flippedScale;

        yield return new WaitForSeconds(duration);

        animator.transform.localScale = originalScale;
    }

    private System.Collections.IEnumerator DelayedTrigger(string trigger, float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.SetTrigger(trigger);
    }

    /// <summary>
    /// Runs until ReactToAction, StopReacting or ReactToGlobalAction stops it. Staying in the cone
    /// triggers the fan reaction once, and leaving returns to idle once.
    /// </summary>
    private System.Collections.IEnumerator CheckForWind(AREntity performer)
    {
        while (true)
        {
            bool inWindRange = IsInFanRange(performer);

            if (inWindRange && !isInWind)
            {
                isInWind = true;
                TriggerFanReaction();
            }
            else if (!inWindRange && isInWind)
            {
                isInWind = false;
                animator.SetTrigger("idle");
                audioSource.Stop();
            }

            yield return null;
        }
    }

    /// <summary>
    /// In range means within 3.5 units and under 30 degrees from the performer's right axis.
    /// Example: 2 units straight along that axis gives angle 0 and true, while 4 units away returns
    /// false before any angle is computed.
    /// </summary>
    private bool IsInFanRange(AREntity performer)
    {
        Vector3 dirToTarget = transform.position - performer.transform.position;
        float distance = dirToTarget.magnitude;

        if (distance > 3.5f)
            return false;

        float angle = Vector3.Angle(performer.transform.right, dirToTarget);
        return angle < 30f;
    }

    /// <summary>
    /// There is no girl case, so a girl in the cone only records isInWind.
    /// </summary>
    private void TriggerFanReaction()
    {
        switch (character)
        {
            case Character.Boy:
                EventReactionBoy(CharacterAction.UseFan);
                break;
            case Character.Animal:
                EventReactionAnimal(CharacterAction.UseFan);
                break;
            case Character.Antagonist:
                EventReactionAntagonist(CharacterAction.UseFan);
                break;
        }
    }

}
