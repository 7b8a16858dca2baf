/*
 * Shows and hides the studio's buttons in response to CameraManager and StudioManager events.
 * During a camera swap every control is hidden and the inventory panel closes. When the swap ends
 * the camera toggle returns, and the inventory button appears only in the Edit camera. Selecting
 * an object swaps the browse buttons for rotate, place, remove and cancel, and deselecting swaps
 * them back.
 */
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class StudioUI : MonoBehaviour
{
    [SerializeField] private InventoryPanel inventoryPanel;
    [SerializeField] private GameObject cameraToggleButton;
    [SerializeField] private GameObject removeButton;
    [SerializeField] private GameObject[] rotateButtons;
    [SerializeField] private GameObject placeButton;
    [SerializeField] private GameObject cancelButton;
    [SerializeField] private GameObject inventoryButton;


    private CameraManager cameraManager;
    private StudioManager studioManager;

    void Start() {

    }


    private void OnEnable()
    {
        // Both singletons are read on enable, so they must already exist when this object
        // activates.
        cameraManager = CameraManager.Instance;
        studioManager = StudioManager.Instance;

        cameraManager.OnCameraSwapStarted += OnCameraSwapStarted;
        cameraManager.OnCameraSwapFinished += OnCameraSwapFinished;

        studioManager.OnSelectedObjectChanged += OnSelectedObjectChanged;
    }


    private void OnDisable()
    {
        if (cameraManager != null)
        {
            cameraManager.OnCameraSwapStarted -= OnCameraSwapStarted;
            cameraManager.OnCameraSwapFinished -= OnCameraSwapFinished;
        }

        studioManager.OnSelectedObjectChanged -= OnSelectedObjectChanged;
    }


    private void OnCameraSwapStarted(int cameraIndex)
    {
        // rotateButtons needs at least two entries, as both indices are used directly.
        cameraToggleButton.SetActive(false);
        rotateButtons[0].SetActive(false);
        rotateButtons[1].SetActive(false);
        placeButton.SetActive(false);
        removeButton.SetActive(false);
        cancelButton.SetActive(false);
        inventoryButton.SetActive(false);
        // The inventory panel slides shut as the swap starts.
        inventoryPanel.ClosePanel();
    }


    private void OnCameraSwapFinished(int cameraIndex)
    {
        // Only the Edit camera index counts as the doll view, which is where the inventory button
        // is offered.
        bool dollView = cameraIndex == (int)StudioManager.CameraIndex.Edit;

        cameraToggleButton.SetActive(true);
        inventoryButton.SetActive(dollView);
    }

    private void OnSelectedObjectChanged(StudioItemData data)
    {
        // Null data means no object is selected.
        if(data == null)
        {
            cameraToggleButton.SetActive(true);
            rotateButtons[0].SetActive(false);
            rotateButtons[1].SetActive(false);
            removeButton.SetActive(false);
            placeButton.SetActive(false);
            cancelButton.SetActive(false);
            inventoryButton.SetActive(true);
        }
        else
        {
            cameraToggleButton.SetActive(false);
            rotateButtons[0].SetActive(true);
            rotateButtons[1].SetActive(true);
            removeButton.SetActive(true);
            placeButton.SetActive(true);
            cancelButton.SetActive(true);
            inventoryButton.SetActive(false);
        }
    }


}
