/*
 * Plays the walking clip 1.5 s after start. When MoveToPosition reports that the walk stopped,
 * this character and its active friend laugh together.
 */
using System.Collections;
using UnityEngine;

public class InteractionsPage1 : MonoBehaviour
{
    private MoveToPosition moveToPos;
    private Animator anim;
    private AudioSource audioSource;
    private Animator friendAnim;
	private AudioSource friendAS;

    [SerializeField] private AudioClip walkClip;
    [SerializeField] private AudioClip laughClip;

    [SerializeField] private GameObject friendGirl;
    [SerializeField] private GameObject friendBoy;

    void Start()
    {
        // Obtain the Animator and MoveToPosition components attached to the same GameObject
        anim = GetComponent<Animator>();
        moveToPos = GetComponent<MoveToPosition>();

        audioSource = GetComponent<AudioSource>();

        // Start the walking sound and begin observing events
        StartCoroutine(Hum());

        if (moveToPos != null)
        {
            moveToPos.OnStoppedWalking += Laugh;
        }
    }

    /// <summary>
    /// Unsubscribing keeps the mover from calling Laugh on a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (moveToPos != null)
        {
            moveToPos.OnStoppedWalking -= Laugh;
        }
    }


    private IEnumerator Hum()
    {
        yield return new WaitForSeconds(1.5f);
        audioSource.PlayOneShot(walkClip);
    }

    private void Laugh()
    {
        // Whichever friend is active laughs. When the girl object is inactive, the boy is used
        // without checking that he is active.
        bool friendIsGirl = friendGirl.activeSelf;

        friendAnim = friendIsGirl ? friendGirl.GetComponent<Animator>() : friendBoy.GetComponent<Animator>();
        friendAS = friendIsGirl ? friendGirl.GetComponent<AudioSource>() : friendBoy.GetComponent<AudioSource>();

        anim.SetTrigger("laugh");
        audioSource.PlayOneShot(laughClip);

        friendAnim.SetTrigger("laugh");
        friendAS.Play();
    }
}
