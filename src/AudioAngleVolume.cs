/*
 * Sets an AudioSource's volume from how directly the main camera faces the object, and replays the
 * clip every 8 seconds starting 0.4 seconds in. Awake caches the cosine of the angle limit so that
 * Update can compare dot products instead of angles. Volume is zero outside the cone and rises to
 * maxVolume at its centre. When the object is selected in the editor, the cone is drawn from the
 * camera as gizmo rays.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioAngleVolume : MonoBehaviour
{
    [SerializeField, Range(0f, 1f)]
    private float maxVolume = 1.0f;
    [SerializeField, Range(1f, 179f)]
    private float maxAngleForVolume = 45f;
    private Camera cam;
    private AudioSource audioSource;
    /// <summary>
    /// Cosine of maxAngleForVolume, set once in Awake, so changing the angle at run time has no
    /// effect until the next Awake.
    /// </summary>
    private float maxAngleCos;

    private void Awake()
    {
        cam = Camera.main;
        audioSource = GetComponent<AudioSource>();
        maxAngleCos = Mathf.Cos(maxAngleForVolume * Mathf.Deg2Rad);
    }

    private void Start()
    {
        InvokeRepeating(nameof(PlayClip), 0.4f, 8f);       
    }

    private void Update()
    {
        Vector3 directionToObj = (transform.position - cam.transform.position).normalized;
        // The dot product of two unit vectors is the cosine of the angle between the view
        // direction and the object, so a larger value means the object is more centred.
        float angleCos = Vector3.Dot(cam.transform.forward, directionToObj);

        if (angleCos >= maxAngleCos)
        {
            // Maps the cone edge to 0 and dead centre to 1, then raises that to the power 1.5 so
            // volume falls off faster near the edge. With a 45 degree limit (cos 0.707) and an
            // object at 20 degrees (cos 0.940), (0.940 - 0.707) / 0.293 is about 0.795, which
            // gives about 0.71.
            float normalized = Mathf.Pow((angleCos - maxAngleCos) / (1f - maxAngleCos), 1.5f);
            audioSource.volume = normalized * maxVolume;
        }
        else
        {
            audioSource.volume = 0f;
        }
    }

    private void PlayClip()
    {
        audioSource.Play();
    }

    /// <summary>
    /// Fetches the camera and source lazily, because in the editor this can run before Awake has
    /// set them.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }

        Vector3 camPos = cam.transform.position;
        Vector3 objPos = transform.position;
        Vector3 toObj = (objPos - camPos).normalized;
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        float r = audioSource.maxDistance;
        // maxAngleForVolume is measured from the view direction, so it is already the cone's half angle.
        float halfAngle = maxAngleForVolume;

        Gizmos.color = Color.yellow;

        // Axis for the up and down rays; the cross product with up is zero when the object lies
        // straight above or below the camera, so right is used instead.
        Vector3 perpVector = Vector3.Cross(toObj, Vector3.up);
        if (perpVector.sqrMagnitude == 0f)
            perpVector = Vector3.Cross(toObj, Vector3.right);

        Vector3 dirLeft = Quaternion.AngleAxis(-halfAngle, Vector3.up) * toObj;
        Vector3 dirRight = Quaternion.AngleAxis(halfAngle, Vector3.up) * toObj;
        Vector3 dirUp = Quaternion.AngleAxis(-halfAngle, perpVector) * toObj;
        Vector3 dirDown = Quaternion.AngleAxis(halfAngle, perpVector) * toObj;

        // Dibujar rayos en forma de cono
        Gizmos.DrawRay(camPos, dirLeft * r);
        Gizmos.DrawRay(camPos, dirRight * r);
        Gizmos.DrawRay(camPos, dirUp * r);
        Gizmos.DrawRay(camPos, dirDown * r);

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(camPos, objPos);

        Gizmos.color = Color.white;
        Gizmos.DrawRay(camPos, cam.transform.forward * (r * 1.2f));
    }
}
