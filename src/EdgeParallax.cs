/*
 * Slides a background against the camera as level progress runs from 0 to 1, and fades its front
 * sprite out over the same range. PlaceBackgrounds lines the front sprite's left edge up with the
 * camera's left edge and works out how far the background may slide. MinigameController calls
 * UpdateBackground each frame with the clamped progress, and calls PlaceBackgrounds again on
 * restart.
 */
using UnityEngine;

public class EdgeParallax : MonoBehaviour
{
    [SerializeField] private SpriteRenderer frontSprite;
    [SerializeField] private float spriteCropRight = 2f;

    private Camera cam;
    private MinigameController mgc;
    private float startAlignmentOffset;
    private float totalPlayerDist, totalBackgroundDist, parallaxFactor;

    private void Awake()
    {
        cam = Camera.main;
        mgc = FindObjectOfType<MinigameController>();
    }

    private void Start()
    {
        PlaceBackgrounds();
    }

    public void PlaceBackgrounds()
    {
        float camLeftEdge = cam.transform.position.x - cam.orthographicSize * cam.aspect;
        // The centre goes half a sprite width right of the camera's left edge, so the sprite's
        // left edge meets the screen edge.
        transform.position = new Vector3(camLeftEdge + frontSprite.bounds.size.x / 2, transform.position.y, transform.position.z);
        startAlignmentOffset = transform.position.x - cam.transform.position.x;

        float camWidth = cam.orthographicSize * 2 * cam.aspect;
        // The part of the sprite beyond one screen width, less the crop, is spread over the level
        // length: width 30, camera 18, crop 2 and length 100 give 10 / 100 = 0.1.
        float initialBackgroundRight = frontSprite.bounds.size.x - camWidth - spriteCropRight;
        parallaxFactor = initialBackgroundRight / mgc.levelLength;
        parallaxFactor = Mathf.Clamp01(parallaxFactor);

        totalBackgroundDist = mgc.levelLength * parallaxFactor;

        FadeFrontBackground(0);
    }

    public void UpdateBackground(float t)
    {
        float currCamPos = cam.transform.position.x + startAlignmentOffset;
        // At t = 1 the object sits totalBackgroundDist left of the spot that would keep pace with
        // the camera.
        float currSpriteDist = t * totalBackgroundDist;
        float newPos = currCamPos - currSpriteDist;

        transform.position = new Vector3(newPos, transform.position.y, transform.position.z);

        FadeFrontBackground(t);
    }

    private void FadeFrontBackground(float t)
    {
        Color newColor = frontSprite.color;
        newColor.a = 1 - t;
        frontSprite.color = newColor;
    }
}
