/*
 * Shows a card with an item's sprite, name and rarity colour, and keeps
 * ClawManager.NewItemUIActive true while the card is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewInventoryItem : MonoBehaviour
{
    public Image itemImage;
    public Image BGImage;
    public TMP_Text itemName;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void show(Sprite image, string name, Color RarityCol)
    {
        // A null sprite or name returns before anything is set, so the card stays as it was and
        // the flag is untouched.
        if(image == null || name == null)
        {
            return;
        }
        ClawManager.Instance.NewItemUIActive = true;

        itemImage.sprite = image;
        itemName.text = name;
        BGImage.color = RarityCol;
        gameObject.SetActive(true);
    }

    public void hide()
    {
        ClawManager.Instance.NewItemUIActive = false;
        gameObject.SetActive(false);
    }
}
