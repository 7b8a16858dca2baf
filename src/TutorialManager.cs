/*
 * Singleton that decides on each scene load whether to show a tutorial. A scene qualifies only if
 * it is listed in scenesWithTutorials and PlayerPrefs has no "<SceneName>TutorialShown" key,
 * though ignorePlayerPref skips the key check. showTutorial sets the showing flag and raises
 * OnShowTutorial, and tutorialFinished clears the flag and writes the key for GameManager's
 * current scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] List<GameManager.Scene> scenesWithTutorials = new List<GameManager.Scene>();
    /// <summary>
    /// When set, hasTutorialShown always returns false, so a listed scene shows its tutorial on
    /// every load.
    /// </summary>
    [SerializeField] private bool ignorePlayerPref = false;

    public System.Action OnShowTutorial;

    public static TutorialManager Instance { get; private set; }

    public bool TutorialShowing {
        get { return tutorialShowing; } 
    }

    private GameManager gameManager;
    private bool tutorialShowing = false;

    private void Awake()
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
        gameManager = GameManager.Instance;
        gameManager.OnSceneLoadedCallback += onSceneLoaded;
    }

    private void OnDisable()
    {
        if (gameManager != null)
        {
            gameManager.OnSceneLoadedCallback -= onSceneLoaded;
        }
    }


    public void tutorialFinished()
    {
        tutorialShowing = false;

        // The key comes from the current scene, so getTutorialPlayerPref throws if that scene is
        // not listed.
        PlayerPrefs.SetInt(getTutorialPlayerPref(gameManager.CurrentScene), 1);
        //Save data to playerprefs so we don't show the tutorial again for this scene.
    }

    public bool isTutorialShowing()
    {
        return tutorialShowing;
    }

    private void onSceneLoaded(GameManager.Scene scene)
    {
        //Check if this scene has a tutorial.
        if (!scenesWithTutorials.Contains(scene))
        {
            // Unlisted scenes return here, before the helpers below are reached, because those
            // helpers throw for them.
            return;
        }

        //Check if the tutorial has already been shown for this scene.
        if(!hasTutorialShown(scene))
        {
            showTutorial();
        }
    }

    private bool hasTutorialShown(GameManager.Scene scene)
    {
        if(!scenesWithTutorials.Contains(scene))
        {
            throw new System.Exception("The scene, " + System.Enum.GetName(typeof(GameManager.Scene), scene) + ", does not have a tutorial.");
        }

        if(ignorePlayerPref)
        {
            return false;
        }

        // Only the key's presence counts; the stored value is never read.
        return PlayerPrefs.HasKey(getTutorialPlayerPref(scene));
    }

    private void showTutorial()
    {
        Debug.Log("Showing Tutorial");
        tutorialShowing = true;
        OnShowTutorial?.Invoke();
    }

    private string getTutorialPlayerPref(GameManager.Scene scene)
    {
        if (!scenesWithTutorials.Contains(scene))
        {
            throw new System.Exception("The scene, " + System.Enum.GetName(typeof(GameManager.Scene), scene) + ", does not have a tutorial.");
        }

        // The enum name is joined to a fixed suffix, so a scene value named X gives the key
        // "XTutorialShown".
        return System.Enum.GetName(typeof(GameManager.Scene), scene) + "TutorialShown";
    }
}
