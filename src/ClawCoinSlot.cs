/*
 * Plays the coin deposit animation on the first Animator found among this object's children.
 */
using UnityEngine;

/// <summary>
/// Controls the animation and particle system effects of the coin slot animation when a
/// coin is deposited into the machine.
/// </summary>
public class ClawCoinSlot : MonoBehaviour
{
    private Animator coinAnimator;

    void Start()
    {
        // Searches this object and its children and keeps the first Animator found.
        coinAnimator = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Sets the trigger for the coin deposit animation
    /// </summary>
    public void depositCoin() {
        // The trigger name must match a parameter in the Animator controller.
        coinAnimator.SetTrigger("DepositTrigger");
    }
}
