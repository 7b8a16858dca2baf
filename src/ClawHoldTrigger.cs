/*
 * Reports claw grip changes to the ClawManager singleton. A collider on a layer in layerMask
 * entering this trigger marks its parent ClawItemData as held, and leaving marks it released.
 */
using UnityEngine;

public class ClawHoldTrigger : MonoBehaviour
{
    [SerializeField]
    private LayerMask layerMask;

    private ClawManager clawManager;

    private void Start()
    {
        clawManager = ClawManager.Instance;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Layer test: an object on layer 8 gives 1 << 8 = 256, and that bit must be set in the
        // mask.
        if (((1 << other.gameObject.layer) & layerMask) != 0)
        {
            var clawItem = other.gameObject.GetComponentInParent<ClawItemData>();

            if (clawItem != null)
            {
                clawManager.onItemHeld(clawItem);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (((1 << other.gameObject.layer) & layerMask) != 0)
        {
            var clawItem = other.gameObject.GetComponentInParent<ClawItemData>();

            if (clawItem != null)
            {
                clawManager.onItemReleased(clawItem);
            }
        }
    }
}
