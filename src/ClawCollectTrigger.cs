/*
 * Tells ClawManager when an item's collider enters this trigger, then plays a reward sound and
 * restarts a particle burst. Colliders are filtered by layer, and only those with a ClawItemData
 * on themselves or a parent count.
 */
using UnityEngine;

/// <summary>
/// Listens for collision between the claw and any ClawItemData collider. This collider
/// defines that collisions with the claw should be counted as items collected. For now, this collider
/// is attached to the collection bin in the claw machine.
/// </summary>
public class ClawCollectTrigger : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private ParticleSystem particles;

    private ClawManager clawManager;

    void Start()
    {
        // The manager is read once at Start, so ClawManager.Instance must already exist by then.
        clawManager = ClawManager.Instance;
    }

    /// <summary>
    /// Listens for when the collider first enters this object's trigger collider.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Layer bitmask test: an object on layer 3 gives 1 << 3 = 8, which passes only if bit 3 is
        // set in layerMask.
        if ((layerMask & (1 << other.gameObject.layer)) != 0)
        {
            // Get the ClawItemData from the parent, which should hold the value for this item
            ClawItemData itemData = other.gameObject.GetComponentInParent<ClawItemData>();
            if (itemData != null) {
                clawManager.onItemCollected(itemData);

                // Play sound and particle FX to reward player
                audioSource.Play();
                // Stopping first restarts the burst from the beginning, even if the previous one
                // is still playing.
                particles.Stop();
                particles.Play();
            }
        }
    }
}
