/*
 * Reads mouse and first-touch input every frame for one character. A press spawns a cylinder
 * prefab at the main camera, aimed at the world point under the pointer, and the release removes
 * it. The same press plays one of two reaction sets chosen by anim: 0 gives the touch animation
 * with fireworks, and 1 gives a second animation with bubbles. ChangeAnim flips the toggle and
 * sets animClick, so the next frame plays the new set without a press.
 */
using System.Collections;
using UnityEngine;

public class ARInteraction : MonoBehaviour
{
    public enum Character
    {
        Boy,
        Girl,
        Animal,
        Antagonist
    }

    public Character character;
    public Animator animator;
    private TouchPhase touchPhase;
    public GameObject bubbles;
    public GameObject fireworks;
    private Camera cam;
    private GameObject cyl;
    public GameObject cylinder;
    public AudioSource aS, aSAttack;

    private Vector3 mousePos;
    private ParticleSystem bubblesS;
    private int anim;
	/// <summary>
	/// Cleared after one play, so each ChangeAnim call yields exactly one reaction on the next
	/// Update.
	/// </summary>
	private bool animClick;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        animator.SetTrigger("idle");
        cam = Camera.main;
        bubblesS = bubbles.GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (bubbles != null)
        {
            // Determine pointer position (mouse or touch)
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == touchPhase))
            {
                mousePos = Input.mousePosition;
                // ScreenToWorldPoint treats z as distance from the camera, so the point lies 250
                // units out along the pointer's ray.
                mousePos.z = 250;  // Send in the direction of the camera's Z-axis
                mousePos = cam.ScreenToWorldPoint(mousePos);
                // Each press creates a new instance; cyl keeps only the latest one, which the
                // release destroys.
                cyl = Instantiate(cylinder, Camera.main.transform.position, Quaternion.identity);
                cyl.transform.LookAt(mousePos);
            }
            else if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                Destroy(cyl);
            }
        }

        // Interaction with animator
        if (Input.GetMouseButtonDown(0) || ((Input.touchCount > 0 && Input.GetTouch(0).phase == touchPhase) || animClick))
        {
            PlayAnimationForCharacter();
			animClick = false;
        }
    }

    private void PlayAnimationForCharacter()
    {
        switch (character)
        {
            case Character.Boy:
            case Character.Girl:
                PlayHumanAnimation();
                break;
            case Character.Animal:
                PlayAnimalAnimation();
                break;
            case Character.Antagonist:
                PlayAntagonistAnimation();
                break;
        }
    }

    private void PlayHumanAnimation()
    {
        if (anim == 0)
        {
            StopCoroutine(Bubbles());
            animator.SetTrigger("touch");
            bubbles.GetComponent<AudioSource>().Stop();
            bubbles.SetActive(false);
            fireworks.SetActive(true);
        }
        else
        {
            animator.SetTrigger("object");
            fireworks.GetComponent<AudioSource>().Stop();
            fireworks.SetActive(false);
            bubbles.SetActive(true);
            bubbles.GetComponent<ParticleSystem>().Play();
        }
    }

    private void PlayAnimalAnimation()
    {
        if (anim == 0)
        {
            animator.SetTrigger("touch");
            aS.Play();
            fireworks.SetActive(true);
            StopCoroutine(Bubbles());
            bubbles.SetActive(false);
        }
        else
        {
            aS.Stop();
            fireworks.SetActive(false);
            aSAttack.Play();
            animator.SetTrigger("angry");
            bubbles.SetActive(true);
            StopCoroutine(Bubbles());
            StartCoroutine(Bubbles());
        }
    }

    private void PlayAntagonistAnimation()
    {
        if (anim == 0)
        {
            StopCoroutine(Bubbles());
            animator.SetTrigger("touch");
            fireworks.SetActive(true);
            bubbles.SetActive(false);
        }
        else
        {
            bubbles.SetActive(true);
            fireworks.SetActive(false);
            animator.SetTrigger("ar");
            StopCoroutine(Bubbles());
            StartCoroutine(Bubbles());
        }
    }
		
	public void ChangeAnim() {
		// Flips the toggle between 0 and 1.
		if (anim == 0) { anim++; } else { anim = 0; }
		animClick = true;
	}
	
    /// <summary>
    /// Starts the bubble particles if they are idle. If they are already playing, it only waits 1.8
    /// s and ends.
    /// </summary>
    private IEnumerator Bubbles()
    {
        if (!bubblesS.isPlaying)
        {
            bubblesS.Play();
        }
        else
        {
            yield return new WaitForSeconds(1.8f);
        }
    }
	
	public void AntagBubbles()
	{
	}

    /// <summary>
    /// Returns to idle on every re-enable. The null check covers the first enable when no Animator
    /// was assigned, because Start fetches it later.
    /// </summary>
    void OnEnable()
    {
        if (animator != null)
        {
            animator.SetTrigger("idle");
        }
    }

    /// <summary>
    /// Silences and hides the effects so they do not carry over while the character is disabled.
    /// </summary>
    void OnDisable()
    {
        if (aS != null)
        {
            aS.Stop();
        }
        if (fireworks != null)
        {
            fireworks.SetActive(false);
        }
        if (bubbles != null)
        {
            bubbles.SetActive(false);
        }
    }
}
