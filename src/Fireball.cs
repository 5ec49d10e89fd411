/*
 * Fires the trigger at 0.5 s, then every 8 s from 5 s and 7 s: 5, 7, 13, 15 and so on.
 */
using UnityEngine;

public class Fireball : MonoBehaviour
{
    [SerializeField]
    private Animator fireball;

    public void StartFire()
    {
        Invoke("Fire", .5f);
        InvokeRepeating("Fire", 5, 8);
        InvokeRepeating("Fire", 7, 8);
    }

    private void Fire()
    {
        fireball.SetTrigger("fire");
    }
}
