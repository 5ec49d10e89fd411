/*
 * Shrinks a shadow as the player rises above its starting height: each frame both scale axes drop
 * by the height gained times a per-axis rate, but never below minScale.
 */
using UnityEngine;

public class ShadowScale : MonoBehaviour
{
    [SerializeField] private Transform player;
    [SerializeField] private float scaleDecreaseX = 0.05f;
    [SerializeField] private float scaleDecreaseY = 0.05f;
    [SerializeField] private float minScale = 0.1f;

    private float playerStartY;
    private Vector3 startScale;

    private void Start()
    {
        playerStartY = player.position.y;
        startScale = transform.localScale;
    }

    private void Update()
    {
        float playerDist = player.position.y - playerStartY;

        // For example, start scale 1, height 4 and rate 0.05 give 0.8; below the start height the
        // shadow grows instead.
        float scaleX = startScale.x - (playerDist * scaleDecreaseX);
        float scaleY = startScale.y - (playerDist * scaleDecreaseY);
        scaleX = Mathf.Max(scaleX, minScale);
        scaleY = Mathf.Max(scaleY, minScale);

        transform.localScale = new Vector3(scaleX, scaleY, startScale.z);
    }
}
