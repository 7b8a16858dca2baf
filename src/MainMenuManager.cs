/*
 * Runs the main menu as a singleton. It applies the saved wallpaper and flooring to the studio
 * model and maps carousel choices to camera indices. When a camera swap finishes, it loads the
 * claw or plinko scene. The studio scene loads only through an explicit loadStudioScene call while
 * the studio camera is active. A flag set when a swap starts and cleared when it finishes blocks
 * interaction during transitions.
 */
using System;
using TMPro;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// The first instance keeps this; later duplicates destroy their GameObject in Awake.
    /// </summary>
    public static MainMenuManager Instance { get; private set; }

    [SerializeField]
    private float tilingFactor = 1.6666f; // Taken from desk UV values, so that claw and studio scenes are scaled equally
    [SerializeField]
    private TMP_Text modeText;
    [SerializeField]
    private StudioModel studioModel;

    private InventoryManager inventoryManager;
    private CameraManager cameraManager;
    private GameManager gameManager;

    private bool isCameraTransitioning = false;

    /// <summary>
    /// Values index CameraManager's cameras. OnEnable asserts that the camera count equals the
    /// number of members, 4.
    /// </summary>
    private enum CameraIndex
    {
        Main = 0,
        Claw = 1,
        Plinko = 2,
        Studio = 3,
    }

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
        inventoryManager = InventoryManager.Instance;
        studioModel.SetWallpaper(inventoryManager.GetWallpaper(tilingFactor));
        studioModel.SetFlooring(inventoryManager.GetFlooring(tilingFactor));
        gameManager = GameManager.Instance;
    }

    /// <summary>
    /// OnEnable runs before Start and on every re-enable, matching the unsubscribe in OnDisable.
    /// </summary>
    void OnEnable() {
        cameraManager = CameraManager.Instance;

        cameraManager.OnCameraSwapStarted += cameraSwapStarted;
        cameraManager.OnCameraSwapFinished += cameraSwapFinished;
        cameraManager.AssertNumCameras(Enum.GetNames(typeof(CameraIndex)).Length);
    }

    private void OnDisable()
    {
        if (cameraManager != null)
        {
            cameraManager.OnCameraSwapStarted -= cameraSwapStarted;
            cameraManager.OnCameraSwapFinished -= cameraSwapFinished;
        }
    }

    public bool shouldAllowInteraction()
    {
        return !TutorialManager.Instance.isTutorialShowing() && !isCameraTransitioning;
    }

    /// <summary>
    /// Options other than these three leave the label unchanged.
    /// </summary>
    public void UITextboxUpdate(CarouselMenu.CarouselOption menuToSelect)
    {
        switch (menuToSelect)
        {
            case CarouselMenu.CarouselOption.Claw:
                modeText.SetText("Claw");
                break;
            case CarouselMenu.CarouselOption.Plinko:
                modeText.SetText("Plinko");
                break;
            case CarouselMenu.CarouselOption.Studio:
                modeText.SetText("Studio");
                break;
        }
    }

    public void MenuOptionSelected(CarouselMenu.CarouselOption selected)
    {
        AudioManager.Instance.playClickSFX();
        switch (selected)
        {
            case CarouselMenu.CarouselOption.Claw:
                cameraManager.SwitchToCamera((int)CameraIndex.Claw);
                break;
            case CarouselMenu.CarouselOption.Plinko:
                cameraManager.SwitchToCamera((int)CameraIndex.Plinko);
                break;
            case CarouselMenu.CarouselOption.Studio:
                cameraManager.SwitchToCamera((int)CameraIndex.Studio);
                break;
        }
    }

    /// <summary>
    /// Does nothing unless the studio camera is active.
    /// </summary>
    public void loadStudioScene()
    {
        if (cameraManager.IsCameraActive((int)CameraIndex.Studio))
        {
            gameManager.LoadStudioScene();
        }
    }

    /// <summary>
    /// A swap back to Main neither locks interaction nor hides the label. Any other target does
    /// both, hiding the label's parent object.
    /// </summary>
    private void cameraSwapStarted(int cameraIndex)
    {
        if (cameraIndex != (int)CameraIndex.Main)
        {
            isCameraTransitioning = true;
            modeText.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The flag clears on every finished swap. Studio and Main load no scene here.
    /// </summary>
    private void cameraSwapFinished(int cameraIndex)
    {
        isCameraTransitioning = false;

        switch ((CameraIndex)cameraIndex) {
            case CameraIndex.Claw:
                gameManager.LoadClawScene();
                break;
            case CameraIndex.Plinko:
                gameManager.LoadPlinkoScene();
                break;
        }
    }
}
