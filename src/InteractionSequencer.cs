/*
 * Unlocks buttons one after another as animations are reached. Each pair waits until its
 * animator's base layer is in the named state, then makes its button interactable before the next
 * pair is watched. Names are hashed once on the first start. Pairs without an animator fall back
 * to the player's Animator, found through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractionSequencer : MonoBehaviour
{
    [SerializeField]
    private List<ButtonAnimationPair> sequence = new List<ButtonAnimationPair>();

    private bool sequenceBuilt = false;
    private Animator playerAnimator;

    void Awake()
    {
        playerAnimator = FindObjectOfType<GameManager>().player.GetComponent<Animator>();
    }

    public void StartInteractionSequence()
    {
        if (!sequenceBuilt)
        {
            BuildSequenceData();
        }
        StartCoroutine(ProcessInteractionSequence());
    }

    private IEnumerator ProcessInteractionSequence()
    {
        foreach (var pair in sequence)
        {
            Animator anim = pair.GetAnimator();
            int hash = pair.GetAnimationHash();

            // Compares short state names on layer 0. A pair whose state is never entered holds
            // back every later button.
            while (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash)
            {
                yield return null;
            }

            pair.GetButton().interactable = true;
        }
    }

    private void BuildSequenceData()
    {
        foreach (var pair in sequence)
        {
            int hash = Animator.StringToHash(pair.GetAnimationName());
            pair.SetAnimationHash(hash);

            if (pair.GetAnimator() == null)
            {
                pair.SetAnimator(playerAnimator);
            }
        }

        sequenceBuilt = true;
    }
}

[System.Serializable]
public class ButtonAnimationPair
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string animationName;

    /// <summary>
    /// Not serialized; BuildSequenceData fills it at runtime.
    /// </summary>
    private int animationHash;

    public Button GetButton() => button;
    public Animator GetAnimator() => animator;
    public string GetAnimationName() => animationName;
    public int GetAnimationHash() => animationHash;

    public void SetAnimator(Animator anim) => animator = anim;
    public void SetAnimationHash(int hash) => animationHash = hash;
}
