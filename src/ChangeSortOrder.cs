/*
 * Each 2D trigger entry toggles the renderer's sorting order between switchedOrder and startOrder;
 * any value other than switchedOrder switches to it.
 */
using UnityEngine;

public class ChangeSortOrder : MonoBehaviour
{
    [SerializeField]
    private Renderer rend;
    [SerializeField]
    private int startOrder;
    [SerializeField]
    private int switchedOrder;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (rend.sortingOrder == switchedOrder)
        {
            rend.sortingOrder = startOrder;
            return;
        }

        rend.sortingOrder = switchedOrder;
    }
}
