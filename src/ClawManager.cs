/*
 * Runs the claw game: fills the machine with capsules at Start, takes a coin when the coin slot is
 * tapped and hands control to the claw, keeps the capsules inside the claw's hold trigger, and adds
 * collected capsules to the inventory. Every frame it tells the UI which prompt applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClawManager : MonoBehaviour
{
    [SerializeField]
    private ClawController clawController;
    [SerializeField]
    private ClawCoinSlot coinSlot;
    [SerializeField]
    private Collider coinSlotBounds;
    [SerializeField]
    private LayerMask controlsLayerMask;
    [SerializeField]
    private Collider spawnArea;
    [SerializeField]
    private int itemCount = 10;

    /*
     * Events for the claw scene's UI:
     *  -OnCoinDeposited: true when a coin starts a round, false when the round is over.
     *  -OnCoinRequired, OnControlRequired, OnNoCoins: invoked every frame with whether that prompt applies.
     */

    public System.Action<bool> OnCoinDeposited, OnCoinRequired, OnControlRequired, OnNoCoins;

    public bool NewItemUIActive { get; set; }

    private bool isCoinDeposited = false;
    private List<ClawItemData> heldItems = new List<ClawItemData>();

    private GameManager gameManager;
    private InventoryManager inventoryManager;
    private InputManager inputManager;

    public LayerMask ControlsLayerMask { get => controlsLayerMask; }
    public List<ClawItemData> HeldItems { get => heldItems; }

    public static ClawManager Instance { get; private set; }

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

    private void OnEnable()
    {
        inputManager = InputManager.Instance;
        inputManager.OnHoldBeginCallback += holdBeginCallback;
    }

    private void OnDisable()
    {
        if (inputManager != null)
        {
            inputManager.OnHoldBeginCallback -= holdBeginCallback;
        }
    }

    void Start()
    {
        gameManager = GameManager.Instance;
        inventoryManager = InventoryManager.Instance;
        spawnItems();
    }

    void Update()
    {
        bool allowed = shouldAllowInteraction();

        OnCoinRequired?.Invoke(allowed && !isCoinDeposited && gameManager.CoinCount > 0);
        OnControlRequired?.Invoke(allowed && isCoinDeposited && clawController.IsWaitingForPlayer);
        OnNoCoins?.Invoke(allowed && !isCoinDeposited && gameManager.CoinCount <= 0);
    }

    public bool shouldAllowInteraction()
    {
        return !TutorialManager.Instance.isTutorialShowing() && !NewItemUIActive;
    }

    public void onRoundEnded()
    {
        isCoinDeposited = false;
        OnCoinDeposited?.Invoke(false);
    }

    public void onItemHeld(ClawItemData item)
    {
        if (!heldItems.Contains(item))
        {
            heldItems.Add(item);
        }
    }

    public void onItemReleased(ClawItemData item)
    {
        heldItems.Remove(item);
    }

    public void onItemCollected(ClawItemData item)
    {
        heldItems.Remove(item);
        inventoryManager.AddItemToInventory(item.ItemSO.ItemType);
        Destroy(item.gameObject);
    }

    private void holdBeginCallback(Vector2 pos)
    {
        if (!shouldAllowInteraction() || isCoinDeposited)
        {
            return;
        }

        if (CameraUtility.GetWorldPositionFromTouchPoint(pos, controlsLayerMask, out Vector3 worldPosition))
        {
            if (!coinSlotBounds.bounds.Contains(worldPosition))
            {
                return;
            }

            if (!gameManager.RemoveCoin())
            {
                return;
            }

            isCoinDeposited = true;
            coinSlot.depositCoin();
            clawController.giveControl();
            OnCoinDeposited?.Invoke(true);
        }
    }

    // places itemCount capsules at random points of the spawn area, each type drawn by its rarity's weighting
    private void spawnItems()
    {
        List<ItemType> types = new List<ItemType>();
        int totalWeighting = 0;
        foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
        {
            if (!type.isDefaultItem())
            {
                types.Add(type);
                totalWeighting += inventoryManager.GetItemSO(type).Rarity.getWeighting();
            }
        }

        Bounds bounds = spawnArea.bounds;
        for (int i = 0; i < itemCount; i++)
        {
            ClawItemData item = inventoryManager.CreateClawItem(pickItemType(types, totalWeighting));
            item.transform.position = new Vector3(
                UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
                UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
        }
    }

    private ItemType pickItemType(List<ItemType> types, int totalWeighting)
    {
        int roll = UnityEngine.Random.Range(0, totalWeighting);
        foreach (ItemType type in types)
        {
            roll -= inventoryManager.GetItemSO(type).Rarity.getWeighting();
            if (roll < 0)
            {
                return type;
            }
        }
        return types[types.Count - 1];
    }
}
