/*
 * Raises OnLevelCompleted when a collider tagged "Player" enters this object's 2D trigger;
 * MinigameController subscribes to it.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour
{
    public event System.Action OnLevelCompleted;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            OnLevelCompleted?.Invoke();
        }
    }
}
