/*
 * Flashes a peg with a hit material and plays a sound when a ball collides with it, then restores
 * the peg's own material after a delay.
 */
using System.Collections;
using UnityEngine;

public class HitRod : MonoBehaviour
{
    [SerializeField]
    private float highlightTime = 0.5f;
    [SerializeField]
    private AudioSource plinkoRodSFX;
    [SerializeField]
    private Material hitMaterial;

    private Renderer pegRenderer;
    private Material material;

    private void Awake()
    {
        // The renderer sits on the first child, not on this object. Its current material is cached
        // so the highlight can put it back.
        pegRenderer = this.transform.GetChild(0).GetComponent<Renderer>();
        material = pegRenderer.material;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            StartCoroutine(highlight());

            plinkoRodSFX.Play();
        }
    }

    private IEnumerator highlight()
    {
        pegRenderer.material = hitMaterial;
        // The wait is in real time, so the highlight length ignores time scale. Each overlapping
        // hit restores the material when its own wait ends.
        yield return new WaitForSecondsRealtime(highlightTime);
        pegRenderer.material = material;
    }
}
