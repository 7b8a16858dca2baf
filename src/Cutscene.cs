/*
 * Plays the intro Timeline once, then loads build index 1, which is MainMenu in GameManager.Scene.
 * On start it has two paths. When CutscenePlayed is stored and ignorePlayerPref is off, it waits
 * one second and loads. Otherwise it plays the audio and the director while fading the transition
 * panel out. cutsceneEnded then fades the panel back in, records the play and loads.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;

public class Cutscene : MonoBehaviour
{
    [SerializeField]
    private PlayableDirector playableDirector;

    [SerializeField]
    private bool ignorePlayerPref = false;

    [SerializeField]
    private CanvasGroup transitionPanel;

    private Sequence animSequence;
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();

        animSequence = DOTween.Sequence();

        if (PlayerPrefs.HasKey("CutscenePlayed") && !ignorePlayerPref)
        {
            //loading
            animSequence.AppendInterval(1f);
            animSequence.AppendCallback(() => { 
                StartCoroutine(sceneLoader()); });
        }
        else
        {
            audioSource.Play();
            animSequence.AppendInterval(1f);
            // The director starts after a one-second hold, and the panel fade-out begins right
            // after that callback in the same sequence.
            animSequence.AppendCallback(playableDirector.Play);
            animSequence.Append(transitionPanel.DOFade(0f, 1f));
        }

        animSequence.Play();
    }

    public void cutsceneEnded()
    {
        animSequence = DOTween.Sequence();

        animSequence.Append(transitionPanel.DOFade(1f, 1f));
        animSequence.AppendCallback(() => { StartCoroutine(sceneLoader()); });

        if (!ignorePlayerPref)
        {
            // The flag is written only here, after the cutscene has finished, so a launch that
            // never reaches this point plays the cutscene again.
            PlayerPrefs.SetInt("CutscenePlayed", 1);
        }

        animSequence.Play();
    }

    IEnumerator sceneLoader()
    {
        PlayerPrefs.SetInt("LoadingFromCutscene", 1);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync((int)GameManager.Scene.MainMenu);
        // Activation is held until progress reaches 0.9, which is where Unity parks a load that is
        // not yet allowed to activate.
        asyncLoad.allowSceneActivation = false;

        while(!asyncLoad.isDone) { 
        
            if(asyncLoad.progress >= 0.9f) {
                asyncLoad.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
