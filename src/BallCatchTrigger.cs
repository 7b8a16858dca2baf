/*
 * Awards a catch slot's point value when a ball enters its trigger. It plays a sound, particles
 * and a "Jump" animator trigger, adds the points as coins, and tells the plinko manager a new ball
 * may be dropped. The ball is removed after a delay.
 */
using UnityEngine;
using UnityEngine.Events;

public class BallCatchTrigger : MonoBehaviour
{
    /// <summary>
    /// PlinkoManager.setPoints assigns this a random value at start; until then the slot is worth
    /// 0.
    /// </summary>
    public int points = 0;
    [SerializeField]
    private AudioSource collectSFX;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private Animator kingPlinkoAnimator;
    public float necessaryTime = 2f;
    PlinkoManager plinkoManager;
    GameManager gameManager;

    public void Start()
    {
        plinkoManager = PlinkoManager.Instance;
        gameManager = GameManager.Instance;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Ball")
        {
            collectSFX.Play();
            Debug.Log($"Plus {points} points");
            plinkoManager.resetBallDropping();

            gameManager.AddCoins(points);

            // Stopping first restarts the burst even if an earlier one is still playing.
            particles.Stop();
            particles.Play();

            kingPlinkoAnimator.SetTrigger("Jump");

            StartCoroutine(destroyBall(other.gameObject));
        }
    }

    System.Collections.IEnumerator destroyBall(GameObject obj)
    {
        // The loop sums scaled frame time, so the ball stays for about necessaryTime seconds (2 by
        // default) before it is destroyed.
        for (float timer = 0f; timer < necessaryTime; timer += Time.deltaTime)
        {
            yield return null;
        }

        Destroy(obj);
    }
}
