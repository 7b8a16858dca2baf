/*
 * Places a UI element next to a reference transform and bobs it along one axis with a sine wave.
 * The anchor is either a world object projected through the main camera or the centre of a canvas
 * RectTransform. An offset scaled by the element's lossy scale is added to it. Start and show both
 * compute this anchor and store it as the bounce origin that Update oscillates around. hide and
 * isShowing work only through the GameObject's active state.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
    private enum BounceDirection
    {
        Y,
        X
    }

    private enum ReferenceTransformType
    {
        World,
        Canvas
    }

    [SerializeField] private Vector2 initialOffset = Vector2.zero;
    [SerializeField] private BounceDirection bounceDirection;
    [SerializeField] private ReferenceTransformType type;
    [SerializeField] private Transform referenceTransform;
    [SerializeField] private float amplitude = 5f;
    [SerializeField] private float frequency = 2f;
    /// <summary>
    /// This is a phase shift in radians, so pointers sharing a frequency can bob out of step.
    /// </summary>
    [SerializeField] private float bounceOffset;

    RectTransform rectTransform;

    float startPositionY;
    float startPositionX;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    // Start is called before the first frame update
    void Start()
    {
        Vector2 referenceTransformPos;

        if (type == ReferenceTransformType.World) 
        {
            referenceTransformPos = Camera.main.WorldToScreenPoint(referenceTransform.position);
        }
        else
        {
            RectTransform referenceTransformRect = referenceTransform.GetComponent<RectTransform>();
            referenceTransformPos = referenceTransformRect.TransformPoint(referenceTransformRect.rect.center);
        }

        // Scaling the offset by lossyScale keeps the gap proportional to the canvas. For example,
        // an offset of (0,50) at scale 0.5 places the element 25 units above the anchor.
        rectTransform.position = referenceTransformPos + initialOffset * (Vector2)rectTransform.lossyScale;

        startPositionX = rectTransform.position.x;
        startPositionY = rectTransform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf)
        {
            if (bounceDirection == BounceDirection.Y)
            {
                // With amplitude 5 and frequency 2, the element swings ±5 around its start and
                // completes one cycle every π seconds, since the period is 2π/frequency.
                float y = startPositionY + Mathf.Sin(Time.time * frequency + bounceOffset) * amplitude;
                rectTransform.position = new Vector3(rectTransform.position.x, y, rectTransform.position.z);
            }
            else if (bounceDirection == BounceDirection.X)
            {
                float x = startPositionX + Mathf.Sin(Time.time * frequency + bounceOffset) * amplitude;
                rectTransform.position = new Vector3(x, rectTransform.position.y, rectTransform.position.z);
            }
        }
    }

    public void show()
    {
        gameObject.SetActive(true);

        Vector2 referenceTransformPos;

        // The anchor is recomputed on every show because the reference or camera may have moved
        // while the pointer was hidden.
        if (type == ReferenceTransformType.World)
        {
            referenceTransformPos = Camera.main.WorldToScreenPoint(referenceTransform.position);
        }
        else
        {
            RectTransform referenceTransformRect = referenceTransform.GetComponent<RectTransform>();
            referenceTransformPos = referenceTransformRect.TransformPoint(referenceTransformRect.rect.center);
        }

        rectTransform.position = referenceTransformPos + initialOffset * (Vector2)rectTransform.lossyScale;

        startPositionY = rectTransform.position.y;
        startPositionX = rectTransform.position.x;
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
