/*
 * Public methods that set the inventory panel's category filter and then redraw it. A null filter
 * shows every category, and any other value shows only that category.
 */
using UnityEngine;

public class InventoryFilter : MonoBehaviour
{
    [SerializeField] private InventoryPanel inventoryPanel;

    public void FilterAll()
    {
        // Null makes Refresh fill the grid from all categories.
        inventoryPanel.currentFilt = null;
        inventoryPanel.Refresh();
    }
    public void FilterTrinkets()
    {
        inventoryPanel.currentFilt = ItemCategory.Trinket;
        inventoryPanel.Refresh();
    }

    public void FilterFlooring()
    {
        inventoryPanel.currentFilt = ItemCategory.Flooring;
        inventoryPanel.Refresh();
    }

    public void FilterWallpaper()
    {
        inventoryPanel.currentFilt = ItemCategory.Wallpaper;
        inventoryPanel.Refresh();
    }

    public void FilterMusic()
    {
        inventoryPanel.currentFilt = ItemCategory.Music;
        inventoryPanel.Refresh();
    }

}
