using UnityEngine;

public class CamController : MonoBehaviour
{
    public Transform target; //Target switch: Boy or Girl

    public SpriteRenderer area; //Ocean bounds sprite

    private Camera cam;

    private float camWidth; //Size depending on screen resolution
    private Vector3 initial; //Initial camera position

    public float leftLimit;
    public float rightLimit;

    private GameManager gm;

    [SerializeField]
    public GameObject boyGO, girlGO;


    // Start is called before the first frame update
    private void Start()
    {
        cam = GetComponent<Camera>();
        //Current size of camera depending on resolution
        camWidth = cam.rect.max.x - cam.rect.min.x;
        initial = transform.position;

        gm = FindObjectOfType<GameManager>();

        if (gm.gender) //Boy false, girl true
        {
            target = girlGO.GetComponent<Transform>();
        }
        else
        {
            target = boyGO.GetComponent<Transform>();
        }

    }

    // Update is called once per frame
    private void Update()
    {
        //Initial position
        Vector3 pos = initial;

        //Updates position when the user moves from initial position
        if ((target.transform.position.x - 4 + (camWidth / 2f)) < (area.bounds.max.x - camWidth))
        {
            // The -4 and +4 cancel, so the camera sits on the target's x.
            pos.x = (target.transform.position.x - 4) + 4;
            // Stored 4 units behind the target and used as the position whenever following stops.
            initial.x = (target.transform.position.x - 4);
        }

        //Sets boundaries at the start and end of the ocean  
        if (pos.x < leftLimit)
        {
            pos.x = leftLimit;
        }
        else if (pos.x > rightLimit)
        {
            pos.x = rightLimit;
        }

        transform.SetPositionAndRotation(pos, Quaternion.identity);
    }

}
