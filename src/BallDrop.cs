/*
 * Turns a touch hold into a plinko drop. Hold begin creates a ball at the touch's world point,
 * raised to the drop height. Hold moves drag the ball and hide it while the touch is outside this
 * object's collider bounds. Hold end drops the ball if the final point is inside the bounds and
 * destroys it otherwise. Ball state lives in PlinkoManager, and input arrives through InputManager
 * callbacks that are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class BallDrop : MonoBehaviour
{
    public Transform BallDropPoint;

    InputManager inputManager;
    [SerializeField]
    PlinkoManager plinkoManager;
    /// <summary>
    /// The world bounds of this object's collider define where a ball may be created and released.
    /// </summary>
    Collider tapBounds;

    void Start()
    {
        plinkoManager = PlinkoManager.Instance;
        tapBounds = GetComponent<Collider>();
    }

    private void OnEnable()
    {
        inputManager = InputManager.Instance;
        inputManager.OnHoldBeginCallback += holdBeginCallback;
        inputManager.OnHoldMovedCallback += holdMovedCallback;
        inputManager.OnHoldEndCallback += holdEndCallback;
    }

    private void OnDisable()
    {
        inputManager.OnHoldBeginCallback -= holdBeginCallback;
        inputManager.OnHoldMovedCallback -= holdMovedCallback;
        inputManager.OnHoldEndCallback -= holdEndCallback;
    }

    private void holdBeginCallback(Vector2 pos)
    {
        if(!plinkoManager.shouldAllowInteraction())
        {
            return;
        }

        // Only one ball at a time: a new hold is ignored while a ball is falling or already held.
        if (plinkoManager.IsBallDropped || plinkoManager.BallToDrop != null)
        {
            return;
        }

        if (CameraUtility.GetWorldPositionFromTouchPoint(pos, plinkoManager.BallDropLayerMask, out Vector3 worldPosition))
        {
            if (!tapBounds.bounds.Contains(worldPosition))
            {
                return;
            }

            if (!plinkoManager.canDropBall())
            {
                return;
            }

            // Keeps the touch's x and z but uses BallDropPoint's height, so every ball starts at
            // the same y.
            plinkoManager.createBall(new Vector3(worldPosition.x, BallDropPoint.position.y, worldPosition.z));
        }
    }

    private void holdMovedCallback(Vector2 pos, Vector2 deltaPos)
    {
        if (plinkoManager.BallToDrop != null)
        {
            if (!moveBall(pos))
            {
                plinkoManager.BallToDrop.SetActive(false);
            }
            else
            {
                plinkoManager.BallToDrop.SetActive(true);
            }
        }
    }

    private void holdEndCallback(Vector2 pos, Vector2 deltaPos)
    {
        // The short-circuit keeps moveBall from running without a held ball. Releasing outside the
        // bounds, or where the touch misses the drop layer, discards the ball instead of dropping
        // it.
        if (plinkoManager.BallToDrop != null && moveBall(pos))
        {
            plinkoManager.dropBall();
        }
        else
        {
            plinkoManager.destroyBall();
        }
    }

    /// <summary>
    /// Projects the touch onto the drop layer and, if that point is inside the bounds, moves the
    /// held ball there at drop height and returns true. It returns false without moving when the
    /// ray misses or the point is outside. The caller must ensure BallToDrop is set.
    /// </summary>
    bool moveBall(Vector2 pos)
    {
        if (CameraUtility.GetWorldPositionFromTouchPoint(pos, plinkoManager.BallDropLayerMask, out Vector3 worldPosition))
        {
            Debug.Log("moveBall: worldPosition = " + worldPosition.ToString());

            if (!tapBounds.bounds.Contains(worldPosition))
            {
                return false;
            }

            worldPosition.y = BallDropPoint.position.y;
            plinkoManager.BallToDrop.transform.position = worldPosition;

            return true;
        }
        return false;
    }
}
