/*
 * Tints a mesh through a MaterialPropertyBlock: Awake caches the MeshRenderer, and Start writes
 * the two serialized colors once, into the shader properties "_Color" and "_Black".
 */
using UnityEngine;

public class ColorTint : MonoBehaviour
{
    [SerializeField] private Color tintColor = new Color(1f, 1f, 1f, 1f);
    [SerializeField] private Color darkColor = new Color(0f, 0f, 0f, 0f);
    private MeshRenderer meshRenderer;
    private MaterialPropertyBlock block;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        block = new MaterialPropertyBlock();
        block.SetColor("_Color", tintColor);
        block.SetColor("_Black", darkColor);
        // A property block overrides values for this renderer alone, without creating a copy of
        // its material.
        meshRenderer.SetPropertyBlock(block);
    }
}
