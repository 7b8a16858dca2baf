/*
 * Calls onStartTriggerReached on every physics step that a collider on a layerMask layer stays
 * inside this trigger and passes the BoundsUtility check.
 */
using UnityEngine;

public class ClawStartTrigger : MonoBehaviour
{
    [SerializeField]
    private ClawController clawController;

    [SerializeField]
    private LayerMask layerMask;

    private void OnTriggerStay(Collider other)
    {
        if (((1 << other.gameObject.layer) & layerMask) != 0)
        {
            if (BoundsUtility.IsWithinBounds(GetComponent<Collider>(), other, false))
            {
                clawController.onStartTriggerReached();
            }
        }
    }
}
