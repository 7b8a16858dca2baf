/*
 * Moves the claw during a round. While it has control, a drag that starts on the joystick moves the
 * claw base within its bounds, and a tap on the claw button lowers the head, closes it on the held
 * capsules, raises it and carries them to the drop area. The drop trigger opens the claw, and the
 * start trigger ends the round once the claw is back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClawController : MonoBehaviour
{
    /// <summary>
    /// The joystick's direction; steerBase maps it to a world axis, and setBaseState passes it to
    /// the joystick so its tilt matches.
    /// </summary>
    public enum ClawBaseState
    {
        Idle,
        Forward,
        Backward,
        Left,
        Right
    }

    /// <summary>
    /// A round runs Steering, Lowering, Raising, then MovingToDrop if something was caught or
    /// straight to Returning, and finally back to None, where Update does nothing until giveControl
    /// starts the next round.
    /// </summary>
    private enum RoundPhase
    {
        None,
        Steering,
        Lowering,
        Raising,
        MovingToDrop,
        Returning
    }

    [SerializeField]
    private Transform clawBase;
    [SerializeField]
    private Transform clawHead;
    [SerializeField]
    private ClawJoystick clawJoystick;
    [SerializeField]
    private Collider joystickBounds;
    [SerializeField]
    private Collider buttonBounds;
    [SerializeField]
    private Collider movementBounds;
    [SerializeField]
    private Transform dropPoint;
    [SerializeField]
    private float moveSpeed = 1f;
    [SerializeField]
    private float lowerSpeed = 1f;
    /// <summary>
    /// The distance the head drops below its start local position, along its parent's local down
    /// axis.
    /// </summary>
    [SerializeField]
    private float lowerDepth = 1f;
    /// <summary>
    /// A drag offset must exceed this along its dominant axis before the base moves, in the same
    /// units as the drag delta from InputManager.
    /// </summary>
    [SerializeField]
    private float joystickDeadZone = 20f;

    private ClawBaseState baseState = ClawBaseState.Idle;
    private RoundPhase phase = RoundPhase.None;
    /// <summary>
    /// Set only by a hold that begins on the joystick, so drags and releases of other holds leave
    /// the base alone.
    /// </summary>
    private bool isDragging = false;

    /// <summary>
    /// Captured once in Start; Returning heads back here, and Raising lifts the head to
    /// headStartLocalPosition.
    /// </summary>
    private Vector3 startPosition;
    private Vector3 headStartLocalPosition;
    /// <summary>
    /// The capsules parented to the head since closeClaw, released at the drop area; it stays empty
    /// when nothing was caught.
    /// </summary>
    private List<ClawItemData> carriedItems = new List<ClawItemData>();

    private ClawManager clawManager;
    private InputManager inputManager;

    public bool IsWaitingForPlayer { get => phase == RoundPhase.Steering; }

    /// <summary>
    /// The base's position at Start becomes the return target of every round.
    /// </summary>
    void Start()
    {
        clawManager = ClawManager.Instance;
        startPosition = clawBase.position;
        headStartLocalPosition = clawHead.localPosition;
    }

    /// <summary>
    /// InputManager.Instance must already be set when this enables, since it is dereferenced at
    /// once.
    /// </summary>
    private void OnEnable()
    {
        inputManager = InputManager.Instance;
        inputManager.OnHoldBeginCallback += holdBeginCallback;
        inputManager.OnHoldMovedCallback += holdMovedCallback;
        inputManager.OnHoldEndCallback += holdEndCallback;
    }

    private void OnDisable()
    {
        if (inputManager != null)
        {
            inputManager.OnHoldBeginCallback -= holdBeginCallback;
            inputManager.OnHoldMovedCallback -= holdMovedCallback;
            inputManager.OnHoldEndCallback -= holdEndCallback;
        }
    }

    void Update()
    {
        switch (phase)
        {
            case RoundPhase.Steering:
                steerBase();
                break;
            case RoundPhase.Lowering:
                // For example, with lowerDepth 1 and a head start of (0, 2, 0), the target is (0,
                // 1, 0); at lowerSpeed 1 and 60 frames a second the head needs about 60 frames.
                // The capsules are taken at the moment the head arrives.
                if (moveHeadTowards(headStartLocalPosition + Vector3.down * lowerDepth))
                {
                    closeClaw();
                    phase = RoundPhase.Raising;
                }
                break;
            case RoundPhase.Raising:
                if (moveHeadTowards(headStartLocalPosition))
                {
                    // With nothing caught, the drop is skipped and the claw goes straight back.
                    phase = carriedItems.Count > 0 ? RoundPhase.MovingToDrop : RoundPhase.Returning;
                }
                break;
            case RoundPhase.MovingToDrop:
                // The target keeps the base's own height, so the base moves only horizontally;
                // this phase ends only through onDropTriggerReached.
                moveBaseTowards(new Vector3(dropPoint.position.x, clawBase.position.y, dropPoint.position.z));
                break;
            case RoundPhase.Returning:
                // This phase ends only through onStartTriggerReached.
                moveBaseTowards(startPosition);
                break;
            default:
                break;
        }
    }

    // hands control to the player for one round
    public void giveControl()
    {
        phase = RoundPhase.Steering;
        // Clears a drag and joystick tilt left over from an earlier round.
        isDragging = false;
        setBaseState(ClawBaseState.Idle);
    }

    // called by ClawDropTrigger on every physics step while the claw is inside the drop area
    public void onDropTriggerReached()
    {
        // The trigger calls this on every physics step, so the phase check makes the release
        // happen once; later calls find Returning and do nothing.
        if (phase != RoundPhase.MovingToDrop)
        {
            return;
        }

        foreach (ClawItemData item in carriedItems)
        {
            // Keeping the world position lets each capsule fall from where the claw held it once
            // physics is back on.
            item.transform.SetParent(null, true);
            Rigidbody rigidbody = item.GetComponent<Rigidbody>();
            rigidbody.isKinematic = false;
            rigidbody.useGravity = true;
        }
        // Emptied so the next round's check in Raising starts from zero.
        carriedItems.Clear();

        phase = RoundPhase.Returning;
    }

    // called by ClawStartTrigger on every physics step while the claw is inside the start area
    public void onStartTriggerReached()
    {
        // Only a returning claw ends the round; calls in any other phase, and repeated calls after
        // the round ended, do nothing.
        if (phase != RoundPhase.Returning)
        {
            return;
        }

        phase = RoundPhase.None;
        clawManager.onRoundEnded();
    }

    private void holdBeginCallback(Vector2 pos)
    {
        if (phase != RoundPhase.Steering || !clawManager.shouldAllowInteraction())
        {
            return;
        }

        if (CameraUtility.GetWorldPositionFromTouchPoint(pos, clawManager.ControlsLayerMask, out Vector3 worldPosition))
        {
            // The joystick is tested first, so a point inside both colliders starts a drag.
            if (joystickBounds.bounds.Contains(worldPosition))
            {
                isDragging = true;
            }
            else if (buttonBounds.bounds.Contains(worldPosition))
            {
                // The base stops before lowering, and later holds are ignored because the phase is
                // no longer Steering.
                setBaseState(ClawBaseState.Idle);
                phase = RoundPhase.Lowering;
            }
        }
    }

    private void holdMovedCallback(Vector2 pos, Vector2 deltaPos)
    {
        if (!isDragging || phase != RoundPhase.Steering)
        {
            return;
        }

        // The state is set only when it changes, so the joystick is not updated on every move.
        ClawBaseState state = getStateFromOffset(deltaPos);
        if (state != baseState)
        {
            setBaseState(state);
        }
    }

    private void holdEndCallback(Vector2 pos, Vector2 deltaPos)
    {
        if (!isDragging)
        {
            return;
        }

        isDragging = false;
        setBaseState(ClawBaseState.Idle);
    }

    private ClawBaseState getStateFromOffset(Vector2 offset)
    {
        // The larger axis wins, with ties going horizontal. With a dead zone of 20, (30, 10) gives
        // Right, (10, -25) gives Backward, and (15, 5) gives Idle.
        if (Mathf.Abs(offset.x) >= Mathf.Abs(offset.y))
        {
            if (offset.x > joystickDeadZone)
            {
                return ClawBaseState.Right;
            }
            if (offset.x < -joystickDeadZone)
            {
                return ClawBaseState.Left;
            }
        }
        else
        {
            if (offset.y > joystickDeadZone)
            {
                return ClawBaseState.Forward;
            }
            if (offset.y < -joystickDeadZone)
            {
                return ClawBaseState.Backward;
            }
        }
        return ClawBaseState.Idle;
    }

    private void setBaseState(ClawBaseState state)
    {
        baseState = state;
        clawJoystick.setJoystickRotation(state);
    }

    private void steerBase()
    {
        Vector3 direction;
        switch (baseState)
        {
            case ClawBaseState.Forward:
                direction = Vector3.forward;
                break;
            case ClawBaseState.Backward:
                direction = Vector3.back;
                break;
            case ClawBaseState.Left:
                direction = Vector3.left;
                break;
            case ClawBaseState.Right:
                direction = Vector3.right;
                break;
            default:
                return;
        }

        // A step along a world axis, moveSpeed units a second.
        Vector3 nextPosition = clawBase.position + direction * moveSpeed * Time.deltaTime;
        // Only x and z are checked. A step that would put any collider under the base outside is
        // dropped whole, so the base stops up to one step short of the edge and does not slide
        // along it.
        if (BoundsUtility.WouldStayWithinBounds(movementBounds, clawBase.gameObject, nextPosition, true))
        {
            clawBase.position = nextPosition;
        }
    }

    // parents the capsules held by the claw to the head and stops their physics
    private void closeClaw()
    {
        // Takes whatever ClawManager's hold trigger lists at that moment; making them kinematic
        // stops physics, and gravity is restored only at the drop.
        foreach (ClawItemData item in clawManager.HeldItems)
        {
            item.transform.SetParent(clawHead, true);
            item.GetComponent<Rigidbody>().isKinematic = true;
            carriedItems.Add(item);
        }
    }

    // returns whether the head has reached the target
    private bool moveHeadTowards(Vector3 localTarget)
    {
        clawHead.localPosition = Vector3.MoveTowards(clawHead.localPosition, localTarget, lowerSpeed * Time.deltaTime);
        // MoveTowards returns the target exactly once it is within one step, so the exact
        // comparison ends the move.
        return clawHead.localPosition == localTarget;
    }

    private void moveBaseTowards(Vector3 target)
    {
        // Reports no arrival; the drop and start triggers end these phases.
        clawBase.position = Vector3.MoveTowards(clawBase.position, target, moveSpeed * Time.deltaTime);
    }
}
