/*
 * Runs the studio scene as a singleton. At Start it loads saved items from InventoryManager, moves
 * them under the placement transform, marks them as not new and puts them on the "Studio Item"
 * layer. It then applies the saved wallpaper, flooring and music. AddNewItem creates an item for a
 * type: a trinket is closed into the scene and handed to StudioController for placement, while
 * wallpaper, flooring and music are applied and their temporary item is destroyed. After
 * GameManager reports a scene load, the camera is toggled following a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class StudioManager : MonoBehaviour
{
    /// <summary>
    /// These values are passed to CameraManager as camera indices, so Edit must stay 1.
    /// </summary>
    public enum CameraIndex
    {
        View,
        Edit
    }

    [SerializeField] InventoryPanel inventoryPanel;
    [SerializeField] StudioController studioController;
    [SerializeField] Transform placementTransform;
    [SerializeField] StudioModel studioModel;
    [SerializeField] LayerMask floorLayerMask;

    [SerializeField] float introCameraDelay = 0.2f;

    public LayerMask FloorLayerMask
    {
        get { return floorLayerMask; }
    }
    public static StudioManager Instance { get; private set; }

    public Action<StudioItemData> OnSelectedObjectChanged;

    InventoryManager inventoryManager;
    AudioManager audioManager;
    CameraManager cameraManager;
    GameManager gameManager;

    private void Awake()
    {
        // The first instance is kept, and any later copy destroys its whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        inventoryManager = InventoryManager.Instance;
        audioManager = AudioManager.Instance;

        foreach (var studioItemType in inventoryManager.LoadStudioItems())
        {
            for (int i = 0; i < studioItemType.Value.Count; i++)
            {
                StudioItemData itemData = studioItemType.Value[i];

                // Passing false keeps the item's local transform, so saved positions are read
                // relative to placementTransform.
                itemData.transform.SetParent(placementTransform, false);
                itemData.isNew = false;
                // This layer is the one StudioItemData checks when it detects overlaps between
                // items.
                LayerUtility.SetLayerRecursively(itemData.gameObject, LayerMask.NameToLayer("Studio Item"));
            }
        }

        studioModel.SetWallpaper(inventoryManager.GetWallpaper(1f));
        studioModel.SetFlooring(inventoryManager.GetFlooring(1f));

        SetMusic(inventoryManager.GetMusic());
    }

    private void OnEnable()
    {
        cameraManager = CameraManager.Instance;

        gameManager = GameManager.Instance;
        gameManager.OnSceneLoadedCallback += OnSceneLoaded;
    }
    
    private void OnDisable()
    {
        if (gameManager != null)
        {
            gameManager.OnSceneLoadedCallback -= OnSceneLoaded;
        }
    }

    public void AddNewItem(ItemType type)
    {
        StudioItemData item = InventoryManager.Instance.CreateStudioItem(type);

        switch (item.ItemSO.ItemCategory)
        {
            case ItemCategory.Trinket:
                inventoryPanel.ClosePanel();

                LayerUtility.SetLayerRecursively(item.gameObject, LayerMask.NameToLayer("Studio Item"));
                item.gameObject.transform.position = Vector3.zero;
                item.transform.SetParent(placementTransform, false);
                // The new trinket is selected straight away so it enters placement mode.
                studioController.SetSelectedObject(item);

                break;
            case ItemCategory.Wallpaper:
                studioModel.SetWallpaper(inventoryManager.SetWallpaper(type));

                // For this category the created item only carries the type, so it is destroyed
                // once the material has been applied.
                Destroy(item.gameObject);
                break;
            case ItemCategory.Flooring:
                studioModel.SetFlooring(inventoryManager.SetFlooring(type));

                Destroy(item.gameObject);
                break;
            case ItemCategory.Music:
                SetMusic(inventoryManager.SetMusic(type));
                Destroy(item.gameObject);

                break;
        }
    }

    public void SetMusic(AudioClip music)
    {
        audioManager.PlayMusic(inventoryManager.GetMusic());
    }

    public void SelectedObjectChanged(StudioItemData data)
    {
        OnSelectedObjectChanged?.Invoke(data);
    }

    public bool ShouldAllowInteraction()
    {
        // Input is allowed only when no tutorial is showing, the Edit camera is active and the
        // inventory panel is closed.
        return !TutorialManager.Instance.isTutorialShowing() && cameraManager.IsCameraActive((int)CameraIndex.Edit) && !inventoryPanel.IsPanelOpen();
    }

    void OnSceneLoaded(GameManager.Scene scene)
    {
        StartCoroutine(SwapToStudio());
    }

    private IEnumerator SwapToStudio()
    {
        // The camera toggles only after introCameraDelay seconds have passed following the scene
        // load.
        yield return new WaitForSeconds(introCameraDelay);
        cameraManager.ToggleCamera();
    }
}
