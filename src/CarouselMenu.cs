/*
 * Turns the end of each hold into carousel input. A small movement counts as a tap, which confirms
 * the current option if it hits the interaction layer. A larger drag counts as a swipe, which
 * rotates the circle and steps the selection. The selection is stored in PlayerPrefs under
 * "MainMenuSelection" and restored in Start, which turns the circle instantly to match. The
 * hold-end handler is subscribed in OnEnable and removed in OnDisable.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class CarouselMenu : MonoBehaviour
{
    /// <summary>
    /// These int values 0 to 2 double as carousel slot indices, and HandleSwipe wraps with a
    /// literal 3, so the order and count must match the circle's children.
    /// </summary>
    public enum CarouselOption
    {
        Claw,
        Studio,
        Plinko,
    }
    [SerializeField] CarouselCircle caroCircle;
    [SerializeField] float swipeSpeedQuotient = 100f;
    [SerializeField] float swipeDeadZone;
    [SerializeField] LayerMask interactionAreaLayerMask;
    InputManager inputManager;
    MainMenuManager mainMenuManager;
    CarouselOption selected;
    Sequence animSequence;

    void Start()
    {
        mainMenuManager = MainMenuManager.Instance;

        selected = CarouselOption.Claw;
        animSequence = DOTween.Sequence();
        if (PlayerPrefs.HasKey("MainMenuSelection"))
        {
            // The stored int is cast straight back to the enum with no range check.
            selected = (CarouselOption)PlayerPrefs.GetInt("MainMenuSelection");
            caroCircle.RotateInstant((int)selected);
        }
        mainMenuManager.UITextboxUpdate(selected);
    }

    private void OnEnable()
    {
        inputManager = InputManager.Instance;
        inputManager.OnHoldEndCallback += OnHoldEnd;
    }

    private void OnDisable()
    {
        if (inputManager != null)
        {
            inputManager.OnHoldEndCallback -= OnHoldEnd;
        }
    }

    public void SelectMenuOption()
    {
        mainMenuManager.MenuOptionSelected(selected);
    }

    void OnHoldEnd(Vector2 touchPoint, Vector2 deltaTouchPoint)
    {
        if (!mainMenuManager.shouldAllowInteraction())
        {
            Debug.Log("Interaction is not allowed");
            return;
        }
        // Movement beyond the dead zone on either axis makes a swipe, but only the x delta decides
        // how far it turns.
        if (Math.Abs(deltaTouchPoint.x) > swipeDeadZone || Math.Abs(deltaTouchPoint.y) > swipeDeadZone)
        {
            HandleSwipe(deltaTouchPoint.x);
        }
        else
        {
            HandleTap(touchPoint);
        }
    }

    void HandleTap(Vector2 tapPoint)
    {
        Vector3 tappedObj;
        bool isWorldTarget = CameraUtility.GetWorldPositionFromTouchPoint(tapPoint, interactionAreaLayerMask, out tappedObj);
        if (isWorldTarget)
        {
            SelectMenuOption();
        }
    }
    void HandleSwipe(float swipeDir)
    {
        int amountSucceed = 0;
        AudioManager.Instance.playSwipeSFX();
        // Rounding away from zero makes even a short swipe move one step. For example, x=150 with
        // a quotient of 100 gives Ceil(1.5)=2, and x=−30 gives Floor(−0.3)=−1. A purely vertical
        // swipe with x=0 gives 0 and does not move.
        if (swipeDir > 0)
        {
            amountSucceed = (int)Mathf.Ceil(swipeDir / swipeSpeedQuotient);
        }
        else
        {
            amountSucceed = (int)Mathf.Floor(swipeDir / swipeSpeedQuotient);
        }
        // The circle gets the old selection plus the step count before the selection is wrapped,
        // because its angle is absolute and may exceed a full turn.
        caroCircle.Rotate(amountSucceed, (int)selected);

        selected = (CarouselOption)((int)selected + amountSucceed);
        // C# % keeps the sign, so −2 % 3 is −2, and the loop then adds 3 to give 1.
        selected = (CarouselOption)((int)selected % 3);
        while ((int)selected < 0)
        {
            selected = (CarouselOption)((int)selected + 3);
        }
        Debug.Log(selected);
        PlayerPrefs.SetInt("MainMenuSelection", (int)selected);
        mainMenuManager.UITextboxUpdate(selected);
    }
}
