/*
 * Controls a raft ride: Start moves the squirrel under the player and turns on the glow of the
 * player's first child, and StartGliding turns that glow off and plays the spline animation. Each
 * trigger entered shows and animates the collider's first child, which is hidden again one second
 * later; colliders tagged "action" also make the squirrel react.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

public class Raft : MonoBehaviour
{
    [SerializeField]
    private Animator squirrelAnim;
    private Animator glowAnim;
    private Animator raftAnim;

    private CustomSplineAnimate splineAnimate;

    private bool squirrelSpooked = false;

    private void Awake()
    {
        splineAnimate = this.GetComponent<CustomSplineAnimate>();
    }

    private void Start()
    {
        GameObject player = FindObjectOfType<GameManager>().player;
        // Parenting the squirrel to the player makes it follow the player's transform.
        squirrelAnim.transform.SetParent(player.transform);
        raftAnim = player.GetComponent<Animator>();
        glowAnim = player.transform.GetChild(0).GetComponent<Animator>();
        glowAnim.SetBool("glow", true);
    }

    public void StartGliding()
    {
        glowAnim.SetBool("glow", false);
        splineAnimate.Play();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject fish = collision.transform.GetChild(0).gameObject;
        fish.GetComponent<MeshRenderer>().enabled = true;
        fish.GetComponent<Animator>().SetTrigger("click");
        StartCoroutine(DisableFish(fish));
        if (collision.CompareTag("action"))
        {
            // Only the first "action" hit spooks the squirrel; every later one makes it flinch.
            if (!squirrelSpooked)
            {
                squirrelAnim.SetTrigger("spook");
                squirrelSpooked = true;
            }
            else
            {
                squirrelAnim.SetTrigger("flinch");
            }
        }
    }

    private IEnumerator DisableFish(GameObject fish)
    {
        yield return new WaitForSeconds(1);
        fish.GetComponent<MeshRenderer>().enabled = false;
    }
}
