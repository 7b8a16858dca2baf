/*
 * Drives the claw game's on-screen hints from manager events. A new-item card appears when
 * InventoryManager reports an added item. Bouncing pointers are toggled by ClawManager's
 * coin-required, control-required and no-coins events. The camera toggle button is hidden while
 * CameraManager swaps cameras. Every handler is subscribed in OnEnable and removed in OnDisable,
 * where null checks cover managers that were never fetched.
 */
using UnityEngine;
using UnityEngine.UI;


//Script to handle the UI transitions for the claw game
public class ClawUI : MonoBehaviour
{
    [SerializeField] NewInventoryItem newInventoryItem;
    [SerializeField] Pointer coinPointer;
    [SerializeField] Pointer[] joystickPointers;
    [SerializeField] Pointer buttonPointer;
    [SerializeField] Pointer plinkoPointer;
    [SerializeField] GameObject cameraToggleButton;

    InventoryManager inventoryManager;
    ClawManager clawManager;
    CameraManager cameraManager;

    /// <summary>
    /// Stays false until the first Update after enabling. Items reported during enabling or loading
    /// are therefore logged but get no card, and OnDisable resets the flag so this repeats on each
    /// enable.
    /// </summary>
    bool firstUpdate = false;

    void Start()
    {
    }

    private void OnEnable()
    {
        inventoryManager = InventoryManager.Instance;
        inventoryManager.OnItemAddedToInventory += showNewInventoryItem;

        clawManager = ClawManager.Instance;
        clawManager.OnCoinRequired += showCoinRequired;
        clawManager.OnControlRequired += showControlRequired;
        clawManager.OnNoCoins += showNoCoins;

        cameraManager = CameraManager.Instance;
        cameraManager.OnCameraSwapStarted += cameraSwapStarted;
        cameraManager.OnCameraSwapFinished += cameraSwapFinished;
    }

    private void OnDisable()
    {
        if (inventoryManager != null)
        {
            inventoryManager.OnItemAddedToInventory -= showNewInventoryItem;
        }

        if (clawManager != null)
        {
            clawManager.OnCoinRequired -= showCoinRequired;
            clawManager.OnControlRequired -= showControlRequired;
            clawManager.OnNoCoins -= showNoCoins;
        }

        if(cameraManager != null)
        {
            cameraManager.OnCameraSwapStarted -= cameraSwapStarted;
            cameraManager.OnCameraSwapFinished -= cameraSwapFinished;
        }

        firstUpdate = false;
    }

    private void Update()
    {
        if (!firstUpdate)
        {
            firstUpdate = true; 
        }
    }
    private void cameraSwapStarted(int cameraIndex)
    {
        // The button is hidden for the whole swap and comes back on OnCameraSwapFinished, and the
        // camera index is not used.
        cameraToggleButton.SetActive(false);
    }

    private void cameraSwapFinished(int cameraIndex)
    {
        cameraToggleButton.SetActive(true);
    }
    private void showNewInventoryItem(Sprite image, string name, Rarity rarity)
    {
        Debug.Log("Image: " + image + ", name " + name + ", Rarity " + rarity);

        if (!firstUpdate)
        {
            return;
        }

        Color rarityCol = InventoryManager.rarityToColor(rarity);
        // Keeps the rarity hue but fixes alpha at 0.6 so the card background is partly
        // see-through.
        rarityCol = new Color(rarityCol.r, rarityCol.g, rarityCol.b, 0.6f);
        newInventoryItem.show(image, name, rarityCol);
    }

    private void showCoinRequired(bool show)
    {

        // Pointers are shown or hidden only when their state changes, so a repeated event does not
        // call show again and re-anchor a pointer that is already bouncing.
        if (show && !coinPointer.isShowing())
        {
            coinPointer.show();
        }
        else if (!show && coinPointer.isShowing())
        {
            coinPointer.hide();
        }
    }

    private void showControlRequired(bool show)
    { 
        // All joystick pointers and the button pointer follow the same flag, so the controls hint
        // appears and disappears as one group.
        foreach(Pointer joystickPointer in joystickPointers)
        {
            if(show && !joystickPointer.isShowing())
            {
                joystickPointer.show();
            }
            else if(!show && joystickPointer.isShowing())
            {
                joystickPointer.hide(); 
            }
        }


        if (show && !buttonPointer.isShowing())
        {
            buttonPointer.show();
        }
        else if (!show && buttonPointer.isShowing())
        {
            buttonPointer.hide();
        }
    }

    private void showNoCoins(bool show)
    {

        if (show && !plinkoPointer.isShowing())
        {
            plinkoPointer.show();
        }
        else if (!show && plinkoPointer.isShowing())
        {
            plinkoPointer.hide();
        }
    }
}
