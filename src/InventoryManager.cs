using MagicKlaw;
using System;
using System.Collections.Generic;
using UnityEngine;

// represents the amount of a certain item owned in the inventory
public class InventoryItemData : IComparable<InventoryItemData>
{
    public ItemSO ItemSO;
    public int Amount;
    public InventoryItemData(ItemSO itemSO, int amount)
    {
        if (itemSO == null)
        {
            throw new ArgumentException("Passed ItemSO was invalid!");
        }
        if (amount < 0)
        {
            throw new ArgumentException("Passed amount must be a value >= 0!");
        }
        this.ItemSO = itemSO;
        this.Amount = amount;
    }

    public int CompareTo(InventoryItemData other)
    {
        if (other == null)
        {
            return 1;
        }
        int rarityDiff = this.ItemSO.RarityInt - other.ItemSO.RarityInt;
        return rarityDiff != 0 ? rarityDiff : this.ItemSO.Name.CompareTo(other.ItemSO.Name);
    }
}

// manages the player's inventory globally
[ExecuteInEditMode]
public class InventoryManager : MonoBehaviour
{
    public GameObject CapsulePrefab;
    public GameObject LegendaryCapsuleEffectPrefab;
    public GameObject LegendaryStudioEffectPrefab;

    // summon actions -- used to trigger updates to UI in the gacha system
    public System.Action OnItemPlaced, OnItemStowed;
    public System.Action<Sprite, string, Rarity> OnItemAddedToInventory;

    // data management actions -- used primarily for playtesting/debugging in editor
    public System.Action OnInventoryLoaded, OnInventorySaved, OnStudioDataLoaded, OnStudioDataSaved;

    public static InventoryManager Instance { get; private set; }

    private static readonly string INVENTORY_SAVE_KEY = "SavedInventoryData";
    private static readonly string STUDIO_SAVE_KEY = "SavedStudioData";

    // preset item data
    private Dictionary<ItemType, ItemSO> itemSOMappings = new Dictionary<ItemType, ItemSO>();

    // inventory data
    private Dictionary<ItemCategory, List<InventoryItemData>> inventoryItems = new Dictionary<ItemCategory, List<InventoryItemData>>();

    // studio item data
    private Dictionary<ItemType, List<StudioItemData>> placedItems = new Dictionary<ItemType, List<StudioItemData>>();


    // current wallpaper and flooring in the room
    public ItemType currentFlooring { get; private set; }
    public ItemType currentWallpaper { get; private set; }
    public ItemType currentMusic { get; private set; }

    private void Awake()
    {
        // Ensure only one instance of the class exists
        if (Instance != null)
        {
            enabled = false;
            Destroy(this);
        }
        else
        {
            Instance = this;

            // Load all item ScriptableObjects once
            foreach (ItemSO itemSO in Resources.LoadAll<ItemSO>("_Items"))
            {
                this.itemSOMappings.Add(itemSO.ItemType, itemSO);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnEnable()
    {
        this.OnItemAddedToInventory += SaveInventoryItems;
        this.OnItemPlaced += SaveStudioItems;
        this.OnItemStowed += SaveStudioItems;
        LoadInventoryItems();
    }
    private void OnDisable()
    {
        SaveInventoryItems();
        this.OnItemAddedToInventory -= SaveInventoryItems;
        this.OnItemPlaced -= SaveStudioItems;
        this.OnItemStowed -= SaveStudioItems;
    }

    // gets all of the user's "undeployed" inventory items (all placed items already subtracted from each item's total owned)
    public OrganizedInventoryCount GetCurrentInventory()
    {
        OrganizedInventoryCount trimmedItems = new OrganizedInventoryCount();
        foreach (ItemCategory category in inventoryItems.Keys)
        {
            trimmedItems[category] = new ItemCountDictionary();
            List<InventoryItemData> inventoryItemList = inventoryItems[category];
            inventoryItemList.Sort();
            foreach (InventoryItemData item in inventoryItemList)
            {
                if (item.ItemSO == null)
                {
                    throw new System.Exception("Malformed \"" + category.getRawCategoryName() + "\" InventoryItemData in inventory! Please ensure each item has an associated SO!");
                }
                ItemType type = item.ItemSO.ItemType;
                int totalItemCount = item.Amount;
                int placedItemCount = 0;
                if (this.placedItems.ContainsKey(type))
                {
                    placedItemCount = this.placedItems[type].Count;
                }
                trimmedItems[category].Add(type, new ItemCount(placedItemCount, totalItemCount));
            }
        }
        return trimmedItems;
    }

    public void SaveInventoryItems()
    {
        string serializedInventory = InventorySaving.CreateInventorySaveData(inventoryItems, currentFlooring, currentWallpaper, currentMusic);
        if (serializedInventory.Length == 0
            || serializedInventory == ""
            || serializedInventory == "{}"
        ) {
            throw new System.ArgumentException("Created inventory save data was completely empty! Current Inventory contents: "
                + this.GetCurrentInventory()?.ToString() + "\nPlaced Studio contents: " + this.placedItems?.ToString());
        }
        PlayerPrefs.SetString(INVENTORY_SAVE_KEY, serializedInventory);

        PlayerPrefs.Save();
        this.OnInventorySaved?.Invoke();
    }

    private void SaveInventoryItems(Sprite _sprite, string _name, Rarity _rarity)
    {
        this.SaveInventoryItems();
    }

    public void SaveStudioItems()
    {
        string serializedStudio = InventorySaving.CreateStudioSaveData(placedItems);
        PlayerPrefs.SetString(STUDIO_SAVE_KEY, serializedStudio);
        PlayerPrefs.Save();
        this.OnStudioDataSaved?.Invoke();
    }

    public void LoadInventoryItems()
    {
        if (PlayerPrefs.HasKey(INVENTORY_SAVE_KEY))
        {
            InventorySaving.LoadInventorySaveData(PlayerPrefs.GetString(INVENTORY_SAVE_KEY), this);
        }
        else
        {
            PlayerPrefs.DeleteKey(STUDIO_SAVE_KEY); // If the inventory doesn't exist, but the studio items do, the next time the player saves items, they can end in a malformed inventory
            PlayerPrefs.Save(); // Ensure the save is written to disk

            if (Debug.isDebugBuild)
            {
                foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
                {
                    AddItemToInventory(itemType);
                }
                AddItemToInventory(ItemType.WizardBear);
            } else
            {
                //default items the player starts with
                AddItemToInventory(ItemType.DefaultWallpaper);
                AddItemToInventory(ItemType.DefaultFlooring);
                AddItemToInventory(ItemType.DefaultMusic);
            }
            SetWallpaper(ItemType.DefaultWallpaper);
            SetFlooring(ItemType.DefaultFlooring);
            SetMusic(ItemType.DefaultMusic);

            // items shouldn't have to be loaded b/c the default items don't have any presets in the studio
        }

        // Invoke the call back to let anyone know that inventory has finished loading
        this.OnInventoryLoaded?.Invoke();
    }

    public Dictionary<ItemType, List<StudioItemData>> LoadStudioItems()
    {
        InventorySaving.LoadStudioSaveData(PlayerPrefs.GetString(STUDIO_SAVE_KEY), this);
        if (this.OnStudioDataLoaded != null)
        {
            this.OnStudioDataLoaded();
        }
        return this.placedItems;
    }

    // resets the player's inventory
    public void ClearInventoryItems()
    {
        this.inventoryItems = new Dictionary<ItemCategory, List<InventoryItemData>>();
    }

    // deletes all placed studio items data
    public void ClearStudioItems()
    {
        foreach (ItemType type in this.placedItems.Keys)
        {
            foreach (StudioItemData studioItem in this.placedItems[type])
            {
                if (studioItem != null && studioItem.gameObject != null)
                {
                    Destroy(studioItem.gameObject);
                }
            }
        }
        this.placedItems = new Dictionary<ItemType, List<StudioItemData>>();
    }

    /* ITEM METHODS */
    
    // instantiates and returns a new Studio item of the selected type (def. throws exception if new item exceeds owned inventory limit)
    public StudioItemData CreateStudioItem(ItemType type)
    {
        ItemSO itemSO = this.GetItemSO(type);
        ItemCategory category = itemSO.ItemCategory;
        if (!this.inventoryItems.ContainsKey(category))
        {
            throw new System.ArgumentException("Inventory does not contain category \"" + category.getRawCategoryName() + "\" for item of type: " + type.getRawItemName());
        }
        var inventoryItem = this.inventoryItems[category].Find(value => value.ItemSO.ItemType == type);
        if (inventoryItem == null)
        {
            throw new System.ArgumentException("Inventory does not contain item of type: " + type.getRawItemName());
        }
        ItemCountDictionary trimmedItems = this.GetCurrentInventory()[category];
        if (trimmedItems.ContainsKey(type) && trimmedItems[type].placed >= inventoryItem.Amount)
        {
            throw new System.ArgumentException("Maximum number of instances placed! Type: " + type.getRawItemName() + ", Max: " + inventoryItem.Amount);
        }
        GameObject gameObject = new GameObject(type.getRawItemName() + " Parent");
        StudioItemData placedItem = gameObject.AddComponent<StudioItemData>();
        placedItem.ItemSO = itemSO;
        placedItem.LegendaryEffect = this.LegendaryStudioEffectPrefab;
        placedItem.Initialize();
        return placedItem;
    }

    // instantiates and returns a new Claw item of the selected type
    public ClawItemData CreateClawItem(ItemType type)
    {
        ItemSO itemSO = this.GetItemSO(type);
        GameObject capsuleObject = Instantiate(CapsulePrefab, Vector3.zero, Quaternion.identity);
        capsuleObject.name = type.getRawItemName();
        ClawItemData clawItem = capsuleObject.AddComponent<ClawItemData>();
        clawItem.ItemSO = itemSO;
        clawItem.LegendaryEffect = this.LegendaryCapsuleEffectPrefab;
        clawItem.Initialize();
        return clawItem;
    }

    public void PlaceItem(StudioItemData placedItem, bool loadedItem = false)
    {
        ItemType type = placedItem.ItemSO.ItemType;
        List<StudioItemData> placedItemsOfType;
        if (this.placedItems.ContainsKey(type))
        {
            placedItemsOfType = this.placedItems[type];
        }
        else
        {
            placedItemsOfType = new List<StudioItemData>();
            this.placedItems[type] = placedItemsOfType;
        }
        placedItemsOfType.Add(placedItem);
        placedItem.SetPlaced(true);

        // If the item was loaded/preset, do not invoke that there was an item that was placed since it was invoked in the Initialize()
        if (!loadedItem)
        {
            OnItemPlaced?.Invoke();
        }
    }

    // removes the placed item from the list of placed items, then destroys it
    public void StoreItem(StudioItemData item)
    {
        ItemType type = item.ItemSO.ItemType;
        if (!this.placedItems.ContainsKey(type))
        {
            throw new System.ArgumentException($"Cannot 'store' item; {type} does not exist in placed items!");
        }
        else if (!this.placedItems[type].Remove(item))
        {
            throw new System.ArgumentException("Cannot 'store' item; item does not exist in placed list!");
        }
        Destroy(item.gameObject);
        OnItemStowed?.Invoke();
    }

    // returns the current wallpaper of the room
    public Material GetWallpaper(float tilingScale = 1f)
    {
        ItemSO wallpaperSO = this.GetItemSO(currentWallpaper);
        Material wallpaperMat = GameObject.Instantiate(wallpaperSO.Material);
        wallpaperMat.SetFloat("_Tiling", wallpaperSO.StudioMaterialTiling * tilingScale);
        return wallpaperMat;
    }

    // sets the wallpaper of the room to the passed in wallpaper type
    public Material SetWallpaper(ItemType newWallpaper)
    {
        if (this.GetItemSO(newWallpaper).ItemCategory != ItemCategory.Wallpaper)
        {
            throw new System.ArgumentException("Passed ItemType was not a wallpaper!");
        }
        currentWallpaper = newWallpaper;
        return GetWallpaper();
    }

    public Material GetFlooring(float tilingScale = 1f)
    {
        ItemSO flooringSO = this.GetItemSO(currentFlooring);
        Material flooringMat = GameObject.Instantiate(flooringSO.Material);
        flooringMat.SetFloat("_Tiling", flooringSO.StudioMaterialTiling * tilingScale);
        return flooringMat;
    }

    public Material SetFlooring(ItemType newFlooring)
    {
        ItemSO flooringSO = this.GetItemSO(newFlooring);
        if (flooringSO.ItemCategory != ItemCategory.Flooring)
        {
            throw new System.ArgumentException("Passed ItemType was not a flooring! Passed item: " + flooringSO.ItemType.ToString());
        }
        currentFlooring = newFlooring;
        return GetFlooring();
    }

    public AudioClip GetMusic()
    {
        ItemSO musicSO = this.GetItemSO(currentMusic);
        return musicSO.Music;
    }

    public AudioClip SetMusic(ItemType newMusic)
    {
        if (this.GetItemSO(newMusic).ItemCategory != ItemCategory.Music)
        {
            throw new System.ArgumentException("Passed ItemType was not music!");
        }
        currentMusic = newMusic;
        return GetMusic();
    }

    // adds an item with the passed in item type to the player's inventory (with optional amount, default 1)
    public void AddItemToInventory(ItemType itemType, int amount = 1, bool loadedItem = false)
    {
        ItemSO itemSO = this.GetItemSO(itemType);
        ItemCategory category = itemSO.ItemCategory;

        if (this.inventoryItems.ContainsKey(category))
        {
            var currentItem = this.inventoryItems[category].Find(value => value.ItemSO.ItemType == itemSO.ItemType);
            if (currentItem != null)
            {
                currentItem.Amount += amount;
            }
            else
            {
                this.inventoryItems[category].Add(new InventoryItemData(itemSO, amount));
            }
        } else
        {
            this.inventoryItems[category] = new List<InventoryItemData>
            {
                new InventoryItemData(itemSO, amount)
            };
        }

        // If the item was not loaded and was added to the inventory with this function, invoke the rest of the actions
        // for the item being added to the inventory
        if (!loadedItem)
        {
            OnItemAddedToInventory?.Invoke(itemSO.Image, itemSO.Name, itemSO.Rarity);
        }
    }

    public void RemoveItemFromInventory(ItemType item)
    {

    }

    /* Returns the color corresponding to the passed in rarity */
    public static Color rarityToColor(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Common:
                return new Color(240f / 255f, 159f / 255f, 198f / 255f);
            case Rarity.Rare:
                return new Color(152f / 255f, 224f / 255f, 248f / 255f);
            case Rarity.Epic:
                return new Color(160f / 255f, 119f / 255f, 219f / 255f);
            case Rarity.Legendary:
                return new Color(248 / 255f, 226f / 255f, 106 / 255f);
            default:
                return Color.grey;
        }
    }

    public ItemSO GetItemSO(ItemType type)
    {
        if (!this.itemSOMappings.ContainsKey(type))
        {
            throw new ArgumentException("No ItemSO exists for item type " + type.getRawItemName());
        }
        return this.itemSOMappings[type];
    }
}
