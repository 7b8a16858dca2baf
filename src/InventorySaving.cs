/*
 * Converts inventory and studio state to JSON strings with JsonUtility and back. The save methods
 * flatten the manager's dictionaries into lists of serializable structs. The load methods parse
 * those structs, clear the InventoryManager's current items, and rebuild them through its add and
 * place methods with loadedItem set to true. Studio items carry their local position, rotation and
 * scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventorySaving
{
    [System.Serializable]
    public struct StudioItemSaveData
    {
        public ItemType itemType;
        public SerializableTransform transformData;

        public StudioItemSaveData(ItemType type, Transform transform)
        {
            itemType = type;
            transformData = new SerializableTransform(transform);
        }
    }

    [System.Serializable]
    public struct InventoryItemSaveData
    {
        public ItemType itemType;
        public int amount;

        public InventoryItemSaveData(ItemType type, int count)
        {
            itemType = type;
            amount = count;
        }
    }

    /// <summary>
    /// Copies a Transform's local values into plain fields so they can be written to JSON and
    /// applied again later.
    /// </summary>
    [System.Serializable]
    public struct SerializableTransform
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        /// <summary>
        /// Local values are recorded, so restoring reproduces the placement only under the same
        /// parent.
        /// </summary>
        public SerializableTransform(Transform transform)
        {
            position = transform.localPosition;
            rotation = transform.localRotation;
            scale = transform.localScale;
        }

        // Apply the stored transform data to a target Transform
        public void ApplyTransform(Transform transform)
        {
            transform.localPosition = position;
            transform.localRotation = rotation;
            transform.localScale = scale;
        }
    }

    [System.Serializable]
    public struct InventorySaveData
    {
        public List<InventoryItemSaveData> itemData;
        public ItemType flooring;
        public ItemType wallpaper;
        public ItemType music;
    }

    [System.Serializable]
    public struct StudioSaveData
    {
        public List<StudioItemSaveData> placedItemData;
    }

    public static string CreateInventorySaveData(Dictionary<ItemCategory, List<InventoryItemData>> items, ItemType currentFlooring, ItemType currentWallpaper, ItemType currentMusic)
    {
        InventorySaveData saveData = new InventorySaveData();
        saveData.itemData = new List<InventoryItemSaveData>();

        int itemAmountCount = 0;
        // Categories are flattened: only each item's type and amount are stored, not the category
        // it came from.
        foreach (var category in items.Keys)
        {
            foreach (var item in items[category])
            {
                var wrapper = new InventoryItemSaveData(item.ItemSO.ItemType, item.Amount);
                saveData.itemData.Add(wrapper);

                itemAmountCount += 1;
            }
        }

        // An inventory with no item entries throws instead of being saved. The load side likewise
        // rejects a save with no items.
        if (itemAmountCount <= 0)
        {
            throw new ArgumentException("Unable to save Inventory items! Save data is empty! Passed items: " + JsonUtility.ToJson(items));
        }

        saveData.flooring = currentFlooring;
        saveData.wallpaper = currentWallpaper;
        saveData.music = currentMusic;

        return JsonUtility.ToJson(saveData);
    }

    public static void LoadInventorySaveData(string inventoryData, InventoryManager instance)
    {
        // An empty string means there is no save, so the inventory is left unchanged.
        if (inventoryData.Length == 0 || inventoryData == "")
        {
            Debug.Log("Passed InventorySaveData was empty! Skipping loading.");

            return;
        }

        var data = JsonUtility.FromJson<InventorySaveData>(inventoryData);
        // A parsed save with no items is treated as corrupt, and loading stops before anything is
        // cleared.
        if (data.itemData.Count == 0)
        {
            throw new Exception("Malformed save data! Preventing load of bad data. Check your player prefs! Passed data: " + inventoryData);
        }

        // Current items are cleared first, so the saved list fully replaces them.
        instance.ClearInventoryItems();

        foreach (var item in data.itemData)
        {
            instance.AddItemToInventory(item.itemType, item.amount, loadedItem: true);
        }

        instance.SetFlooring(data.flooring);
        instance.SetWallpaper(data.wallpaper);
        instance.SetMusic(data.music);
    }

    public static string CreateStudioSaveData(Dictionary<ItemType, List<StudioItemData>> placedItems)
    {
        var saveData = new StudioSaveData();
        saveData.placedItemData = new List<StudioItemSaveData>();

        foreach (var placedItemType in placedItems.Keys)
        {
            foreach (var placedItem in placedItems[placedItemType])
            {
                // Null entries are skipped. This also skips destroyed Unity components, which
                // compare equal to null.
                if (placedItem == null)
                {
                    continue;
                }

                var wrapper = new StudioItemSaveData(placedItem.ItemSO.ItemType, placedItem.transform);
                saveData.placedItemData.Add(wrapper);
            }
        }

        // Unlike the inventory save, an empty studio is saved without error.
        return JsonUtility.ToJson(saveData);
    }

    public static void LoadStudioSaveData(string studioData, InventoryManager instance)
    {
        if (studioData.Length == 0 || studioData == "")
        {
            return;
        }

        var data = JsonUtility.FromJson<StudioSaveData>(studioData);
        instance.ClearStudioItems();

        foreach (var item in data.placedItemData)
        {
            // Each item is recreated from its type and given its stored local transform before
            // PlaceItem is called.
            var studioItem = instance.CreateStudioItem(item.itemType);
            var transformData = item.transformData;
            transformData.ApplyTransform(studioItem.transform);
            instance.PlaceItem(studioItem, loadedItem: true);
        }
    }
}
