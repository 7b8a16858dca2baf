/*
 * Shows or hides the ball-drop pointer and its outline together whenever PlinkoManager raises
 * OnBallRequired, subscribing in OnEnable and unsubscribing in OnDisable.
 */
using UnityEngine;

public class PlinkoUI : MonoBehaviour
{
    public Pointer ballDropPointer;
    public Pointer ballDropOutline;

    PlinkoManager plinkoManager;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        plinkoManager = PlinkoManager.Instance;
        plinkoManager.OnBallRequired += showBallRequired;
    }

    private void OnDisable()
    {
        if (plinkoManager != null)
        {
            plinkoManager.OnBallRequired -= showBallRequired;
        }
    }

    private void showBallRequired(bool show)
    {
        // Each element changes only when its visible state differs from the request, so a repeated
        // event does not re-anchor a pointer that is already bouncing.
        if (show && !ballDropPointer.isShowing())
        {
            ballDropPointer.show();
        }
        else if (!show && ballDropPointer.isShowing())
        {
            ballDropPointer.hide();
        }

        if (show && !ballDropOutline.isShowing())
        {
            ballDropOutline.show();
        }
        else if (!show && ballDropOutline.isShowing())
        {
            ballDropOutline.hide();
        }
    }
}
