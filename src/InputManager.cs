/*
 * Turns the mouse button and pointer position into hold gestures. Each frame, Update compares the
 * button state with isTouching so that the begin callback fires once per press, the moved callback
 * fires on every held frame, and the end callback fires on release. Offsets are measured from the
 * point where the hold began. onHold reports begin and end from a touch state through the same
 * fields and callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using Vector2 = UnityEngine.Vector2;

public class InputManager : MonoBehaviour
{   
    /// <summary>
    /// Set at each hold start; every offset passed to the moved and end callbacks is the current
    /// position minus this point.
    /// </summary>
    Vector2 startingTouchPoint = Vector2.zero;
    Vector2 touchPoint = Vector2.zero;

    public Action<Vector2> OnHoldBeginCallback;
    public Action<Vector2, Vector2> OnHoldMovedCallback;
    public Action<Vector2, Vector2> OnHoldEndCallback;

    public static InputManager Instance { get; private set; }

    private InputActions inputActions;
    private InputAction touchPointAction, mouseDownAction, mousePositionAction;

    private bool isTouching = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Get the input action objects
        inputActions = new InputActions();
        touchPointAction = inputActions.Global.TouchPoint;
        mouseDownAction = inputActions.Global.MouseDown;
        mousePositionAction = inputActions.Global.MousePosition;
    }
    private void OnEnable()
    {
        inputActions.Global.Enable();
        mouseDownAction.Enable();
        mousePositionAction.Enable();
        registerInputActions();
    }
    private void OnDisable()
    {
        unregisterInputActions();
        mouseDownAction.Disable();
        touchPointAction.Disable();
        mousePositionAction.Disable();
        inputActions.Global.Disable();
    }

    // Update is called once per frame
    void Update()
    {
        // A button value above 0.5 counts as pressed, so 1 is down and 0 is up.
        bool isMouseDown = mouseDownAction.ReadValue<float>() > 0.5f;
        Vector2 mousePosition = mousePositionAction.ReadValue<Vector2>();

        // The order matters: a press at (100,200) fires begin, then a moved call with offset
        // (0,0). On release at (130,200), moved still fires before end, and both get offset
        // (30,0).
        if (isMouseDown && !isTouching)
        {
            isTouching = true;
            this.startingTouchPoint = mousePosition;
            OnHoldBeginCallback?.Invoke(this.startingTouchPoint);
        }
        if (isTouching)
        {
            Vector2 holdOffset = mousePosition - this.startingTouchPoint;
            OnHoldMovedCallback?.Invoke(mousePosition, holdOffset);
        }
        if (!isMouseDown && isTouching)
        {
            Vector2 holdOffset = mousePosition - this.startingTouchPoint;
            OnHoldEndCallback?.Invoke(mousePosition, holdOffset);
            isTouching = false;
        }
    }

    // Register all input actions here
    void registerInputActions()
    {

    }

    // Unregister all input action here
    void unregisterInputActions()
    {
      
    }

    void onHold(InputAction.CallbackContext context)
    {
        var value = context.ReadValue<UnityEngine.InputSystem.LowLevel.TouchState>();
        touchPoint = value.position;
        // Only Began and Ended change state; any other phase just updates touchPoint.
        switch (value.phase)
        {
            case UnityEngine.InputSystem.TouchPhase.Began:
                isTouching = true;
                this.startingTouchPoint = touchPoint;
                OnHoldBeginCallback?.Invoke(this.startingTouchPoint);
                break;
            case UnityEngine.InputSystem.TouchPhase.Ended:
                Vector2 holdOffset = touchPoint - this.startingTouchPoint;
                // An Ended with no matching Began sends no end callback.
                if (isTouching) {
                    OnHoldEndCallback?.Invoke(touchPoint, holdOffset);
                }
                isTouching = false;
                break;
        }
    }
}
