/*
 * One cell of the inventory grid, which the panel fills in after instantiating it. A tap sends the
 * cell's item to the studio. Trinket cells show a remaining/total count that drops on each tap.
 * Wallpaper, flooring and music cells hand the tap back to the panel, which moves the Selected
 * label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryGridItem : MonoBehaviour
{
    [SerializeField] TMP_Text nameText;
    [SerializeField] TMP_Text countText;
    [SerializeField] Image img;
    [SerializeField] Image bg;

    StudioManager studioManager;
    public InventoryPanel inventoryPanel;
    private Button button;

    public ItemType itemToRepresent;
    public ItemCategory category;

    private int numTotal;
    private int numLeft;

    private void Awake()
    {
        // Fetched in Awake so the panel can call setBackgroundColor right after instantiating the
        // cell.
        button = GetComponent<Button>();
    }

    // Start is called before the first frame update
    void Start()
    {
        Initialize();
    }

    private void Update()
    {
        // Checked every frame: with no copies left the button is disabled, and with any left it is
        // enabled.
        if (numLeft == 0)
        {
            button.interactable = false;
        }
        else if (numLeft > 0)
        {
            button.interactable = true;
        }

    }

    public void Initialize()
    {
        studioManager = StudioManager.Instance;
    }

    public void setName(string name)
    {
        nameText.text = name;
    }

    public void setTotalItems(int total)
    {
        numTotal = total;
    }

    public void setRemainingItems(int remaining)
    {
        numLeft = remaining;
    }

    public void UpdateCountText()
    {
        // Shows remaining over total, e.g. 3 left of 5 gives 3/5.
        countText.text = numLeft.ToString() + "/" + numTotal.ToString();
    }

    public void SetTextNonTrinket(string text)
    {
        countText.text = text;
    }

    public void setImg(Sprite sprite)
    {
        img.sprite = sprite;
    }

    public void setImgScale(Vector3 scale)
    {
        img.gameObject.GetComponent<RectTransform>().localScale = scale;
    }

    public void setItem(ItemType item)
    {
        itemToRepresent = item;
    }

    public void onTap()
    {
        Debug.Log(nameText.text + " tapped");
        studioManager.AddNewItem(itemToRepresent);
        if(category == ItemCategory.Trinket)
        {
            numLeft--;
            UpdateCountText();
        }
        else
        {
            inventoryPanel.UpdateSelectedNonTrinket(this);
        }
    }

    public void setBackgroundColor(Color color)
    {
        bg.color = color;

        Color disabledColor = button.colors.disabledColor;
        ColorBlock cb = button.colors;
        // The disabled tint is the per-channel average of the background and the button's existing
        // disabled color, e.g. red (1,0,0,1) with grey (0.8,0.8,0.8,0.5) gives (0.9,0.4,0.4,0.75).
        cb.disabledColor = new Color((color.r + disabledColor.r) / 2, (color.g + disabledColor.g) / 2, (color.b + disabledColor.b) / 2, (color.a + disabledColor.a) / 2);
        button.colors = cb;
    }

    public void setBackgroundColorByRarity(Rarity rarity)
    {
        setBackgroundColor(InventoryManager.rarityToColor(rarity));
    }
}
