using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps at most one current action per entity so late-enabled entities can catch up.
/// </summary>
public class ARInteractionManager : MonoBehaviour
{
    // Keep track of active performers and their actions
    private Dictionary<AREntity, CharacterAction> activeActions = new Dictionary<AREntity, CharacterAction>();

    public System.Action<AREntity, CharacterAction> OnActionStarted;
    public System.Action<AREntity, CharacterAction> OnActionStopped;
    public System.Action OnGlobalAction;

    private void Update()
    {
        // A click that hits no collider counts as a global action for every entity.
        if (Input.GetMouseButtonDown(0)) // Left mouse button click
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Check if the click didn't hit any collider
            if (!Physics.Raycast(ray, out hit))
            {
                BroadcastGlobalAction();
            }
        }
    }

    private void BroadcastGlobalAction()
    {
        OnGlobalAction?.Invoke();
    }

    // Called when a character starts an action
    public void BroadcastActionStarted(AREntity performer, CharacterAction action)
    {
        if (activeActions.ContainsKey(performer))
        {
            activeActions[performer] = action;
        }
        else
        {
            activeActions.Add(performer, action);
        }

        OnActionStarted?.Invoke(performer, action);
    }

    // Called when a character stops an action
    public void BroadcastActionStopped(AREntity performer, CharacterAction action)
    {
        // Remove is a no-op when the performer had no entry.
        activeActions.Remove(performer);
        OnActionStopped?.Invoke(performer, action);
    }

    // Get all currently active actions to handle late joiners or initialization
    public Dictionary<AREntity, CharacterAction> GetActiveActions()
    {
        // The live dictionary is returned; changing it changes the manager's state.
        return activeActions;
    }
}
