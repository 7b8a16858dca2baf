/*
 * When the PlayerPrefs flag LoadingFromCutscene is 1, covers the screen with an opaque overlay,
 * then fades it out over one second and hides it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTransitionPanel : MonoBehaviour
{
    private Sequence animSequence;

    private void Awake()
    {
        if(PlayerPrefs.GetInt("LoadingFromCutscene") == 1)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            // Once deactivated here, Start does not run until something reactivates the object.
            gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        animSequence = DOTween.Sequence();

        if (PlayerPrefs.GetInt("LoadingFromCutscene") == 1)
        {
            // Resetting the flag means later loads skip the fade.
            PlayerPrefs.SetInt("LoadingFromCutscene", 0);
            animSequence.Append(gameObject.GetComponent<CanvasGroup>().DOFade(0, 1));
            animSequence.AppendCallback(() => { gameObject.SetActive(false); });
        }
    }

}
