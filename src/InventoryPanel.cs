/*
 * Fills a grid with one InventoryGridItem per owned item, filtered by category, and slides the
 * panel in and out with DOTween. Refresh destroys the existing cells and rebuilds them from
 * InventoryManager's current inventory, using either currentFilt or all categories when it is
 * null. Each rebuild highlights the matching filter button. For wallpaper, flooring and music, the
 * panel remembers which cell shows Selected, so a tap can move the label.
 */
using MagicKlaw;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class InventoryPanel : MonoBehaviour
{
    // Get inventory manager instance
    InventoryManager inventoryManager;

    // Container that holds the item panels
    [SerializeField] GameObject inventoryContentPanel;

    // Prefab for inventory items
    [SerializeField] GameObject itemPanel;

    private Sequence animSequence;
    private Vector3 startPos;

    [SerializeField] private GameObject[] filterButtons;
    public ItemCategory? currentFilt;

    public InventoryGridItem currentWallpaperPanel;
    public InventoryGridItem currentFlooringPanel;
    public InventoryGridItem currentMusicPanel;

    [SerializeField] private GameObject outsideBounds;

    // Start is called before the first frame update
    void Start()
    {
        outsideBounds.SetActive(false);

        inventoryManager = InventoryManager.Instance;

        // The first fill shows trinkets and highlights their filter button.
        currentFilt = ItemCategory.Trinket;

        PopulateInventory((ItemCategory)currentFilt);

        SetFilterUISelected((int)ItemCategory.Trinket);

        animSequence = DOTween.Sequence();

        RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
        // The resting anchored position is recorded before the panel is moved, so OpenPanel can
        // slide it back there.
        startPos = rectTrans.anchoredPosition;
        // Places the panel at a world y equal to minus its height, then deactivates it until
        // OpenPanel runs.
        rectTrans.position = new Vector3(rectTrans.position.x, -rectTrans.sizeDelta.y, rectTrans.position.z);
        SetInactive();
    }

    public void Refresh()
    {
        ClearPanel();

        if(currentFilt == null)
        {
            PopulateInventory();
        }
        else
        {
            PopulateInventory((ItemCategory)currentFilt);
        }

    }

    public void PopulateInventory(ItemCategory type)
    {
        OrganizedInventoryCount inventory = inventoryManager.GetCurrentInventory();

        // Enum values double as filter button indices, so filterButtons must follow the
        // ItemCategory order.
        SetFilterUISelected((int)type);

        if (inventory != null)
        {
            // If this returns null, PopulateFromDictionary skips it and the grid stays empty.
            ItemCountDictionary currentDict = inventory.GetValueOrDefault(type);
            PopulateFromDictionary(currentDict);
        }
    }

    public void PopulateInventory()
    {
        OrganizedInventoryCount inventory = inventoryManager.GetCurrentInventory();

        // Index 4 is the button highlighted when every category is shown.
        SetFilterUISelected(4);
        if (inventory != null)
        {
            foreach (ItemCountDictionary itemCountProp in inventory.Values)
            {
                PopulateFromDictionary(itemCountProp);
            }
        }
    }


    private void PopulateFromDictionary(ItemCountDictionary category)
    {
        if (category != null)
        {
            foreach (KeyValuePair<ItemType, ItemCount> itemCount in category)
            {
                InventoryGridItem newItemInInventory = Instantiate(itemPanel, inventoryContentPanel.transform).GetComponent<InventoryGridItem>();
                ItemSO itemSO = inventoryManager.GetItemSO(itemCount.Key);

                // Initialize runs here rather than waiting for the cell's Start, so the
                // StudioManager reference is set as soon as the cell exists.
                newItemInInventory.Initialize();
                newItemInInventory.setImg(itemSO.Image);
                newItemInInventory.setImgScale(itemSO.ImageScale);
                newItemInInventory.setName(itemSO.Name);
                newItemInInventory.setItem(itemSO.ItemType);
                newItemInInventory.category = itemSO.ItemCategory;
                newItemInInventory.inventoryPanel = this;
                // Remaining is total minus placed, e.g. 5 owned with 2 placed leaves 3 to place.
                newItemInInventory.setRemainingItems(itemCount.Value.total - itemCount.Value.placed);
                newItemInInventory.setTotalItems(itemCount.Value.total);

                if(itemSO.ItemCategory == ItemCategory.Trinket)
                {
                    newItemInInventory.UpdateCountText();
                }
                else
                {
                    // Non-trinkets show no count; this either clears their label or marks them
                    // Selected if they are the current choice.
                    UpdateSelectedNonTrinket(newItemInInventory);
                }


                newItemInInventory.setBackgroundColorByRarity(itemSO.Rarity);
            }
        }

    }

    /// <summary>
    /// Clears this cell's label. If its item is the current wallpaper, flooring or music, it then
    /// clears the previously remembered cell of that kind, marks this one Selected and remembers
    /// it. Any other item keeps an empty label.
    /// </summary>
    public void UpdateSelectedNonTrinket(InventoryGridItem panelScript)
    {

        Debug.Log("Updating Nontrinket");

        panelScript.SetTextNonTrinket("");

        if (panelScript.itemToRepresent == inventoryManager.currentWallpaper)
        {
            Debug.Log("Found current wallpaper");
            if (currentWallpaperPanel != null)
            {
                currentWallpaperPanel.SetTextNonTrinket("");
            }
            panelScript.SetTextNonTrinket("Selected");

            currentWallpaperPanel = panelScript;

        }
        else if (panelScript.itemToRepresent == inventoryManager.currentFlooring)
        {
            Debug.Log("Found current flooring");
            if (currentFlooringPanel != null)
            {
                currentFlooringPanel.SetTextNonTrinket("");
            }
            panelScript.SetTextNonTrinket("Selected");

            currentFlooringPanel = panelScript;
        }
        else if (panelScript.itemToRepresent == inventoryManager.currentMusic)
        {
            Debug.Log("Found current music");
            if (currentMusicPanel != null)
            {
                currentMusicPanel.SetTextNonTrinket("");
            }
            panelScript.SetTextNonTrinket("Selected");

            currentMusicPanel = panelScript;
        }
    }

    public void ClearPanel()
    {
        foreach (Transform child in inventoryContentPanel.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void OpenPanel()
    {
        // Killing the running sequence stops a half-finished close from fighting the open
        // animation.
        animSequence.Kill();
        animSequence = DOTween.Sequence();

        gameObject.SetActive(true);
        // Rebuilds the grid on each open so counts reflect items placed since the last view.
        Refresh();

        RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
        // Slides back to the y recorded in Start over 0.8 seconds.
        animSequence.Append(rectTrans.DOAnchorPosY(startPos.y, .8f));

        animSequence.Play();

        outsideBounds.SetActive(true);
    }

    public void ClosePanel()
    {
        outsideBounds.SetActive(false);

        animSequence.Kill();
        animSequence = DOTween.Sequence();

        RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
        animSequence.Append(rectTrans.DOAnchorPosY(-rectTrans.sizeDelta.y, .8f));

        // The object is deactivated only after the slide finishes, so IsPanelOpen stays true
        // during the close animation.
        animSequence.OnComplete(SetInactive);

        animSequence.Play();
    }


    public bool IsPanelOpen()
    {
        return gameObject.activeSelf;
    }

    private void SetInactive()
    {
        gameObject.SetActive(false);
    }

    private void SetFilterUISelected(int buttonNum)
    {
        for (int i = 0; i < filterButtons.Length; i++)
        {
            if (i == buttonNum)
            {
                // The chosen button gets a 30% black tint, and every other button goes fully
                // transparent.
                filterButtons[i].GetComponent<Image>().color = new Color(0, 0, 0, .3f);
            }
            else
            {
                filterButtons[i].GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }
    }
    
}
