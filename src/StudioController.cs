/*
 * Lets the player pick up, drag, rotate, place, stow or cancel studio furniture with touch holds.
 * Hold begin casts to the floor and selects an item near that point. Hold move shifts the selected
 * item by the floor-space change since the last sample, but only where it stays within
 * movementBounds. The item's position and rotation at selection are kept so CancelPlacement can
 * restore them, and each selection change is reported to StudioManager.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class StudioController : MonoBehaviour
{
    /// <summary>
    /// True only during a hold that is dragging. selectedObject can stay set between holds while
    /// this is false.
    /// </summary>
    private bool selected = false;
    private StudioItemData selectedObject;
    // coordinates for restoring a cancelled placement and for dragging
    private Vector3 prevPosition;
    private Quaternion prevRotation;
    /// <summary>
    /// The previous floor sample. Dragging adds the difference to the item, so the item keeps its
    /// offset from the finger instead of snapping to it.
    /// </summary>
    private Vector3 prevWorldPosition;
    /// <summary>
    /// Radius of the pick sphere in world units, also drawn as the debug gizmo.
    /// </summary>
    private float selectionSensitivity = 0.4f;
    public Collider movementBounds;

    private InputManager inputManager;
    private InventoryManager inventoryManager;
    private CameraManager cameraManager;
    private StudioManager studioManager;
    private Vector3 lastTouchPoint;

    void Start()
    {
        inventoryManager = InventoryManager.Instance;
        studioManager = StudioManager.Instance;
    }

    void OnEnable()
    {
        inputManager = InputManager.Instance;
        cameraManager = CameraManager.Instance;

        inputManager.OnHoldBeginCallback += OnHoldBegin;
        inputManager.OnHoldMovedCallback += OnHoldMove;
        inputManager.OnHoldEndCallback += OnHoldEnd;

        cameraManager.OnCameraSwapStarted += OnCameraSwapStarted;
        // Asserts that the camera count matches the members of StudioManager.CameraIndex.
        cameraManager.AssertNumCameras(Enum.GetNames(typeof(StudioManager.CameraIndex)).Length);
    }

    void OnDisable()
    {
        if (inputManager != null) {
            inputManager.OnHoldBeginCallback -= OnHoldBegin;
            inputManager.OnHoldMovedCallback -= OnHoldMove;
            inputManager.OnHoldEndCallback -= OnHoldEnd;
        }

        if (cameraManager != null) {
            cameraManager.OnCameraSwapStarted -= OnCameraSwapStarted;
        }
    }

    private void OnHoldBegin(Vector2 touchPosition)
    {
        if (!studioManager.ShouldAllowInteraction())
        {
            return;
        }

        if (CameraUtility.GetWorldPositionFromTouchPoint(touchPosition, studioManager.FloorLayerMask, out Vector3 worldPosition))
        {
            prevWorldPosition = worldPosition;
            lastTouchPoint = worldPosition;

            // With an item already selected, any floor touch resumes dragging it, wherever the
            // touch lands.
            if (selectedObject != null)
            {
                selected = true;
                return;
            }

            // The first result with a StudioItemData in its parents is taken; no distance sorting
            // is done here.
            Collider[] objColliders = Physics.OverlapSphere(worldPosition, selectionSensitivity);

            foreach (Collider collider in objColliders)
            {
                StudioItemData selectedItemData = collider.gameObject.GetComponentInParent<StudioItemData>();
                if (selectedItemData != null)
                {
                    SetSelectedObject(selectedItemData);
                    // A picked-up item is marked unplaced until it is placed, stowed or cancelled.
                    selectedItemData.SetPlaced(false);
                    selected = true;
                    return;
                }
            }
        }
    }

    private void OnHoldEnd(Vector2 touchPosition, Vector2 deltaPos)
    {
        selected = false;

        // Zero also turns off the debug gizmo.
        lastTouchPoint = Vector3.zero;
    }

    private void OnHoldMove(Vector2 touchPosition, Vector2 deltaPosition)
    {
        if (CameraUtility.GetWorldPositionFromTouchPoint(touchPosition, studioManager.FloorLayerMask, out Vector3 worldPosition))
        {
            if (selected && selectedObject != null)
            {
                // For example, a previous floor point of (1, 0, 2) and a current one of (1.5, 0,
                // 2) move the item 0.5 along x.
                Vector3 worldDelta = worldPosition - prevWorldPosition;
                Vector3 nextPosition = selectedObject.gameObject.transform.position + worldDelta;


                // Both the item's pivot and, through BoundsUtility, its extent must stay inside. A
                // rejected step is dropped, and prevWorldPosition still advances so that step is
                // never applied later.
                if (movementBounds.bounds.Contains(nextPosition) && BoundsUtility.WouldStayWithinBounds(movementBounds, selectedObject.gameObject, nextPosition, true))
                {
                    selectedObject.gameObject.transform.position = nextPosition;
                }

                prevWorldPosition = worldPosition;
            }

            lastTouchPoint = worldPosition;
        }
    }

    private void OnCameraSwapStarted(int cameraIndex)
    {
        // Switching to the View camera cancels an unfinished placement.
        if (cameraIndex == (int)StudioManager.CameraIndex.View && selectedObject != null)
        {
            CancelPlacement();
        }
    }

    public void PlaceSelectedObject()
    {
        // If the item is not placeable, nothing happens and it stays selected.
        if (selectedObject != null && selectedObject.IsPlaceable())
        {
            // A new item goes through inventoryManager.PlaceItem. An existing item is only marked
            // placed, and the studio is saved again.
            if (selectedObject.isNew)
            {
                inventoryManager.PlaceItem(selectedObject);
                selectedObject.isNew = false;
            } else
            {
                selectedObject.SetPlaced(true);
                inventoryManager.SaveStudioItems();
            }

            ClearSelectedObject();
        }
    }

    public void StowSelectedObject()
    {
        if (selectedObject != null)
        {
            // A new item that was never placed is destroyed. An existing one goes back to
            // inventory through StoreItem.
            if (selectedObject.isNew) {
                Destroy(selectedObject.gameObject);
            }
            else
            {
                inventoryManager.StoreItem(selectedObject);
            }

            ClearSelectedObject();
        }
    }

    public void RotateRightSelectedObject()
    {
        if (selectedObject != null)
        {
            // Right turns -45 degrees about Y and left turns +45, so eight presses make a full
            // turn.
            selectedObject.gameObject.transform.Rotate(0, -45, 0);
        }
    }

    public void RotateLeftSelectedObject()
    {
        if (selectedObject != null)
        {
            selectedObject.gameObject.transform.Rotate(0, 45, 0);
        }
    }

    public void CancelPlacement()
    {
        if (selectedObject != null)
        {
            if (selectedObject.isNew)
            {
                Destroy(selectedObject.gameObject);
            } else
            {
                // World position and local rotation are restored, matching what SetSelectedObject
                // recorded.
                selectedObject.gameObject.transform.position = prevPosition;
                selectedObject.gameObject.transform.localRotation = prevRotation;
                selectedObject.SetPlaced(true);
            }

            ClearSelectedObject();
        }
    }

    private void ClearSelectedObject()
    {
        selectedObject = null;
        studioManager.SelectedObjectChanged(selectedObject);
    }

    public void SetSelectedObject(StudioItemData newObject)
    {
        selectedObject = newObject;

        // Recorded once at selection, not per hold, so cancelling returns the item to where it was
        // first picked up.
        prevPosition = selectedObject.transform.position;
        prevRotation = selectedObject.transform.localRotation;
        // Selecting does not start a drag; OnHoldBegin sets selected after calling this.
        selected = false;

        studioManager.SelectedObjectChanged(selectedObject);
    }


    //--------Debug------------------

    public void OnDrawGizmos()
    {
        if (lastTouchPoint != Vector3.zero)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(lastTouchPoint, selectionSensitivity);
        }
    }
}
