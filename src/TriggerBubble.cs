/*
 * Plays the assigned AudioSource each time a particle collides with this object, through Unity's
 * particle collision message.
 */
using UnityEngine;

public class TriggerBubble : MonoBehaviour
{
    [SerializeField] private AudioSource aS;

    public void OnParticleCollision(GameObject other)
        => aS.Play();
}
