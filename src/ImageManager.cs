/*
 * Picks the Portuguese or English sprite by the GameManager's language and applies it to whichever
 * display component the object has. It tries an Image first, then a SpriteRenderer, and otherwise
 * sets the texture on a MeshRenderer's material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageManager : MonoBehaviour
{
    private Image image;
    private SpriteRenderer spriteRenderer;

    public Sprite imagePT;
    public Sprite imageEN;

    private GameManager gm;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        image = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // With no GameManager in the scene, the Portuguese image is used.
        if (gm == null)
        {
            if (image)
            {
                image.sprite = imagePT;
            }
            else if (spriteRenderer)
            {
                spriteRenderer.sprite = imagePT;
            }
            else
            {
                // This branch needs a MeshRenderer on the object; .material gives this renderer
                // its own material instance.
                GetComponent<MeshRenderer>().material.mainTexture = imagePT.texture;
            }

            return;
        }

        if (gm.language == GameManager.Language.Portuguese)
        {
            if (image)
            {
                image.sprite = imagePT;
            }
            else if (spriteRenderer)
            {
                spriteRenderer.sprite = imagePT;
            }
            else
            {
                GetComponent<MeshRenderer>().material.mainTexture = imagePT.texture;
            }
        }
        else
        {
            // Every language other than Portuguese falls back to the English image.
            if (image)
            {
                image.sprite = imageEN;
            }
            else if (spriteRenderer)
            {
                spriteRenderer.sprite = imageEN;
            }
            else
            {
                GetComponent<MeshRenderer>().material.mainTexture = imageEN.texture;
            }
        }
    }
}
