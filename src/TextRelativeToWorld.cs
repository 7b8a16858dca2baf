/*
 * Floats a text label over a world object by converting the object's position to screen space with
 * the main camera.
 */
using TMPro;
using UnityEngine;


public class TextRelativeToWorld : MonoBehaviour
{

    [SerializeField] private TMP_Text textBox;

    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector2.zero;
    }


    public void show(Transform referenceTransform, Vector2 offset, string text)
    {
        gameObject.SetActive(true);
        textBox.text = text;
        Vector2 pos = Camera.main.WorldToScreenPoint(referenceTransform.position);
        // The offset is scaled per axis by the label's world scale, e.g. (0, 50) at scale 0.5
        // moves the label 25 units up.
        rectTransform.position = pos + (offset * rectTransform.lossyScale) ;
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public bool isShowing()
    {
        return gameObject.activeSelf;
    }

}
