/*
 * Draws a sphere gizmo of the set radius and color at this object's position in the Scene view, as
 * a wireframe when wireframe is set and solid otherwise.
 */
using UnityEngine;

public class SphereGizmo : MonoBehaviour
{
    [SerializeField] private float radius = 0.2f;
    [SerializeField] private Color color = new Color(1f, 0, 0, 1f);
    [SerializeField] private bool wireframe;

    private void OnDrawGizmos()
    {
        Gizmos.color = color;
        if (wireframe)
        {
            Gizmos.DrawWireSphere(transform.position, radius);
        }
        else
        {
            Gizmos.DrawSphere(transform.position, radius);
        }
    }
}
