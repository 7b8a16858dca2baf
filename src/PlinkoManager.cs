/*
 * Holds the plinko ball state as a singleton. createBall makes a ball that the player positions;
 * it is then either dropped, which turns on gravity and spends one ball from GameManager, or
 * destroyed. The dropped flag stays set until a catch trigger calls resetBallDropping. Each frame
 * it broadcasts whether a new ball may be made. At start it gives each catch slot a random point
 * value and an on-screen label.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class PlinkoManager : MonoBehaviour
{
    [SerializeField]
    private GameObject BallPrefab;
    [SerializeField]
    private GameObject CollectionTextPrefab;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private int minPointValue = 1;
    [SerializeField]
    private int maxPointValue = 11;
    [SerializeField]
    private LayerMask ballDropLayerMask;

    /// <summary>
    /// setPoints indexes NUM_BALL_CATCH_TRIGGERS entries, so the array must contain at least that
    /// many assigned triggers.
    /// </summary>
    [SerializeField]
    private BallCatchTrigger[] ballCatchTriggers = new BallCatchTrigger[NUM_BALL_CATCH_TRIGGERS];
    /// <summary>
    /// True from dropBall until resetBallDropping, which blocks a new ball while one is falling.
    /// </summary>
    private bool isBallDropped = false;

    private GameObject ballToDrop;
    /// <summary>
    /// This reference survives dropBall clearing ballToDrop, so Update can still nudge the falling
    /// ball.
    /// </summary>
    private Rigidbody ballPhysics;

    /*
     * Events to manage some of the state for the Plinko Scene Manager
     * These being:
     *  -OnBallRequired: This invokes every frame with whether a new ball can be dropped.
     *  -OnBallCreated: This invokes when a ball is instantiated, or unloaded.
     */

    public System.Action<bool> OnBallRequired;
    public System.Action<bool> OnBallCreated;

    /// <summary>
    /// Static, so it is shared across instances; it is set in Start.
    /// </summary>
    private static GameManager gameManager;

    public LayerMask BallDropLayerMask { get => ballDropLayerMask; }
    public bool IsBallDropped { get => isBallDropped; }
    public GameObject BallToDrop { get => ballToDrop; }

    private const int NUM_BALL_CATCH_TRIGGERS = 7;

    public static PlinkoManager Instance { get; private set;}

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        gameManager = GameManager.Instance;
        setPoints();
    }

    void Update()
    {
        // Listeners get a call every frame. The value is true only when interaction is allowed, no
        // ball is falling or held, and at least one ball is in stock.
        if (shouldAllowInteraction() && !isBallDropped && ballToDrop == null && canDropBall())
        {
            OnBallRequired?.Invoke(true);
        }
        else
        {
            OnBallRequired?.Invoke(false);
        }

        if (ballPhysics != null)
        {           
            // A dropped ball that has come fully to rest gets a tiny random sideways impulse, so
            // it cannot stay balanced in place.
            if (ballPhysics.linearVelocity.magnitude == 0 && ballPhysics.useGravity)
            {
                ballPhysics.AddForce(new Vector3(UnityEngine.Random.Range(-0.0001f, 0.0001f), 0, 0), ForceMode.Impulse);
            }
        }
    }

    public void createBall(Vector3 position)
    {
        ballToDrop = Instantiate(BallPrefab, position, Quaternion.identity);
        ballPhysics = BallToDrop.GetComponent<Rigidbody>();

        OnBallCreated?.Invoke(true);
    }

    public bool canDropBall()
    {
        return gameManager.BallCount > 0;
    }

    public void dropBall()
    {
        Rigidbody rigidbody = ballToDrop.GetComponent<Rigidbody>();
        if (rigidbody != null)
        {
            rigidbody.useGravity = true;
        }

       isBallDropped = true;
       // The ball is no longer held; after this it is reached only through ballPhysics.
       ballToDrop = null;

        gameManager.RemoveBall();
    }

    public void destroyBall()
    {
        Destroy(ballToDrop);
        ballToDrop = null;

        OnBallCreated?.Invoke(false);
    }

    public void resetBallDropping()
    {
        isBallDropped = false;

        OnBallCreated?.Invoke(false);
    }

    public bool shouldAllowInteraction()
    {
        return !TutorialManager.Instance.isTutorialShowing();
    }

    void setPoints()
    {
        for (int i = 0; i < NUM_BALL_CATCH_TRIGGERS; i++)
        {
            // Integer Random.Range excludes the maximum, so adding 1 makes maxPointValue
            // reachable. With the defaults, each slot gets 1 to 11 inclusive.
            int points = UnityEngine.Random.Range(minPointValue, maxPointValue + 1);

            Debug.Log(points);

            ballCatchTriggers[i].points = points;
            GameObject indicator = Instantiate(CollectionTextPrefab, canvas.transform);
            // Each slot's value is shown as text tracking the trigger, with an offset of (0, 25).
            indicator.GetComponent<TextRelativeToWorld>().show(ballCatchTriggers[i].transform, new Vector2(0, 25), points.ToString());
        }
    }
}
