/*
 * Calls the claw controller's drop handler while a collider on the chosen layers stays inside this
 * trigger and the bounds check accepts it.
 */
using UnityEngine;

/// <summary>
/// Listens for collision between the claw and any ClawItemData collider. This collider
/// defines the area where the claw is supposed to drop the item.
/// </summary>
public class ClawDropTrigger : MonoBehaviour
{
    [SerializeField] private ClawController clawController;
    [SerializeField] private LayerMask layerMask;

    /// <summary>
    /// Listens for while a collider stays within this object's trigger collider.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        // OnTriggerStay runs every physics step while the collider overlaps, so
        // onDropTriggerReached can be called many times in a row.
        if ((layerMask & (1 << other.gameObject.layer)) != 0 && 
            BoundsUtility.IsWithinBounds(GetComponent<Collider>(), other, false))
        {
           clawController.onDropTriggerReached();
        }
    }
}
