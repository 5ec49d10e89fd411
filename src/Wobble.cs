/*
 * Moves a Spine-rendered creature back and forth with a wobble shader. Start swaps
 * originalMaterial for wobbleMaterial on the SkeletonMecanim, derives left and right wobble values
 * from the material, and starts the move toward finalX. Update moves x at speed and y at a tenth
 * of it, and each axis swaps its primary and secondary target on arrival, so the creature
 * oscillates. Facing and the per-renderer wobble values follow the x direction. Clicks play
 * animation and audio, glow the UI on the first click, and may spook the player.
 */
using Spine.Unity;
using UnityEngine;

public class Wobble : MonoBehaviour
{
    [SerializeField] private float speed = 3f;
    private Animator anim;
    private Animator animPlayer;
    private AudioSource audioSource;
    private AudioSource audioSourcePlayer;
    [SerializeField] private Transform finalX;
    [SerializeField] private Transform finalY;
    [SerializeField] private Transform secFinalX;
    [SerializeField] private Transform secFinalY;
    private bool shouldMove;

    [Header("Material")]
    [SerializeField] private Material originalMaterial;
    [SerializeField] private Material wobbleMaterial;
    [SerializeField] private Texture2D texture;
    private int spookHash = Animator.StringToHash("spook");

    private bool clicked;
    private GameManager gm;
    private UI ui;
    private MeshRenderer meshRenderer;
    private MaterialPropertyBlock mpb;
    private float wobbleSpeedL;
    private float wobbleSpeedR;
    private float wobbleAmtL;
    private float wobbleAmtR;

    void Awake()
    {
        anim = GetComponent<Animator>();
        meshRenderer = GetComponent<MeshRenderer>();
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        gm = FindObjectOfType<GameManager>();
        ui = FindObjectOfType<UI>();
        animPlayer = gm.player.GetComponent<Animator>();
        audioSourcePlayer = gm.player.GetComponent<AudioSource>();

        GetComponent<SkeletonMecanim>().CustomMaterialOverride[originalMaterial] = wobbleMaterial;

        mpb = new MaterialPropertyBlock();
        wobbleSpeedL = wobbleMaterial.GetFloat("_WobbleSpeed");
        // Material speed 5 and amount 0.1 give left values of 5 and 0.12, and right values of 4
        // and 0.07.
        wobbleAmtL = wobbleMaterial.GetFloat("_WobbleAmount") + 0.02f;
        wobbleSpeedR = wobbleMaterial.GetFloat("_WobbleSpeed") - 1;
        wobbleAmtR = wobbleMaterial.GetFloat("_WobbleAmount") - 0.03f;

        // The texture goes into a property block, so the shared wobble material asset is not
        // modified.
        mpb.SetTexture("_MainTex", texture);
        meshRenderer.SetPropertyBlock(mpb);

        MoveToPosition(finalX);
    }

    public void MoveToPosition(Transform newX)
    {
        // This moves the finalX transform itself, taking newX's x and keeping this object's y and
        // z.
        finalX.position = new Vector3(newX.position.x, transform.position.y, transform.position.z);
        shouldMove = true;
    }

    private void Update()
    {
        if (shouldMove)
        {
            // MoveTowards lands exactly on the target, so the check does pass on arrival; finalX
            // and secFinalX then swap, reversing direction.
            if (!Mathf.Approximately(transform.position.x, finalX.position.x))
            {
                float step = speed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position,
                    new Vector3(finalX.position.x, transform.position.y, finalX.position.z), step);
                SetFacingDirection();
                SetWobbleParams();
            }
            else
            {
                (finalX, secFinalX) = (secFinalX, finalX);
            }

            if (!Mathf.Approximately(transform.position.y, finalY.position.y))
            {
                // Vertical motion runs at a tenth of the horizontal speed, and its targets
                // alternate independently of x.
                float step = 0.1f * speed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position,
                    new Vector3(transform.position.x, finalY.position.y, transform.position.z), step);
            }
            else
            {
                (finalY, secFinalY) = (secFinalY, finalY);
            }
        }
    }

    private void SetFacingDirection()
    {
        var moveDir = finalX.position.x - transform.position.x;
        var localScale = transform.localScale;
        // The sign is negated on the next line, so moving right gives a negative x scale. A zero
        // moveDir counts as positive, because Mathf.Sign(0) returns 1.
        localScale.x = Mathf.Sign(moveDir) * Mathf.Abs(localScale.x);

        transform.localScale = new Vector3(-localScale.x, localScale.y, localScale.z);
    }

    private void SetWobbleParams()
    {
        meshRenderer.GetPropertyBlock(mpb);

        // A negative scale means heading right, which uses the R wobble values.
        if (Mathf.Sign(transform.localScale.x) == -1)
        {
            mpb.SetFloat("_WobbleAmount", wobbleAmtR);
            mpb.SetFloat("_WobbleSpeed", wobbleSpeedR);
        }
        else
        {
            mpb.SetFloat("_WobbleAmount", wobbleAmtL);
            mpb.SetFloat("_WobbleSpeed", wobbleSpeedL);
        }


        meshRenderer.SetPropertyBlock(mpb);
    }

    void OnMouseDown()
    {
        // The UI glow starts only on the first click; later clicks just replay the animation and
        // audio.
        if (!clicked)
        {
            ui.StartGlow(2);
            clicked = true;
        }

        clicked = true;
        anim.SetTrigger("click");
        audioSource.Play();

        // The player is spooked only after its MoveTo walk has ended, and only when it is neither
        // in the spook state nor transitioning, so repeated clicks do not restart the reaction.
        if (animPlayer.gameObject.GetComponent<MoveTo>().walkEnd)
        {
            bool notSpook = animPlayer.GetCurrentAnimatorStateInfo(0).shortNameHash != spookHash;
            bool notSpooking = !animPlayer.IsInTransition(0);
            if (notSpook && notSpooking)
            {
                animPlayer.SetTrigger("spook");
                audioSourcePlayer.Play();
            }
        }
    }
}
