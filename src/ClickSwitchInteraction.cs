/*
 * Toggles an on/off switch. Each Switch call flips the Animator's "on" bool and plays the matching
 * one-shot clip when both the source and the clip are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickSwitchInteraction : MonoBehaviour
{
    [SerializeField]
    private Button bttn;
    private Animator animator;

    [SerializeField]
    private AudioSource aSource;
    [SerializeField]
    private AudioClip switchOn;
    [SerializeField]
    private AudioClip switchOff;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void Switch()
    {
        // The animator bool is the only state, so the first call acts on the controller's default
        // value.
        if (animator.GetBool("on") == true)
        {
            animator.SetBool("on", false);

            //if off, play off sound
            if (aSource != null && switchOff != null)
            {
                aSource.PlayOneShot(switchOff);
            }
        }
        else
        {
            Debug.Log("Turning on...");
            animator.SetBool("on", true);

            //If on, play on sound
            if (aSource != null && switchOn != null)
            {
                aSource.PlayOneShot(switchOn);
            }
        }
    }
}
