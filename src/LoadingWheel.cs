/*
 * Spins this UI element clockwise by 0.3 degrees every frame.
 */
using UnityEngine;

public class LoadingWheel : MonoBehaviour
{

    void Update()
    {
        RectTransform wheel = gameObject.GetComponent<RectTransform>();
        wheel.Rotate(Vector3.forward, -0.3f);
    }
}
