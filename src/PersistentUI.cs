/*
 * Drives a UI layer that reacts to each scene change: a loading screen, a home button, and ball
 * and coin counters whose buttons load the Plinko and Claw scenes. It listens to GameManager for
 * scene-loading, scene-loaded and count events. Once a Claw or Plinko scene has loaded, it also
 * listens to that scene's manager. It locks the buttons while a minigame runs and keeps the
 * current minigame's own button disabled afterward.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PersistentUI : MonoBehaviour
{
    /// <summary>
    /// Child indices of resourceGroup: the ball button must be child 0 and the coin button child 1.
    /// </summary>
    private enum ResourceIndex { Ball, Coin }

    public GameObject homeButton;
    public GameObject resourceGroup;
    public GameObject loadingScreen;
    public TMP_Text ballText;
    public TMP_Text coinText;
    private GameManager gameManager;

    private void OnEnable()
    {
        gameManager = GameManager.Instance;
        gameManager.OnSceneLoadingCallback += OnSceneLoadingCallback;
        gameManager.OnSceneLoadedCallback += OnSceneLoadedCallback;
        gameManager.OnBallCountUpdated += OnBallCountUpdated;
        gameManager.OnCoinCountUpdated += OnCoinCountUpdated;
    }

    private void OnDisable()
    {
        if (gameManager != null)
        {
            gameManager.OnSceneLoadingCallback -= OnSceneLoadingCallback;
            gameManager.OnSceneLoadedCallback -= OnSceneLoadedCallback;
            gameManager.OnBallCountUpdated -= OnBallCountUpdated;
            gameManager.OnCoinCountUpdated -= OnCoinCountUpdated;
        }
        // The minigame subscriptions are made in OnSceneLoadedCallback, so they are removed here
        // only if that manager still exists.
        if (ClawManager.Instance)
        {
            ClawManager.Instance.OnCoinDeposited -= OnMinigameActive;
        }
        if (PlinkoManager.Instance)
        {
            PlinkoManager.Instance.OnBallCreated -= OnMinigameActive;
        }
    }

    // calls the GameManager function to load the PlinkoScene
    public void OnBallButtonClick()
    {
        gameManager.LoadPlinkoScene();
    }

    // calls the GameManager function to load the ClawScene
    public void OnCoinButtonClick()
    {
        gameManager.LoadClawScene();
    }

    private void OnSceneLoadingCallback(GameManager.Scene scene)
    {
        SetLoadingScreenVisible(true);
    }

    private void OnSceneLoadedCallback(GameManager.Scene scene)
    {
        Button ballButton = resourceGroup.transform.GetChild((int)ResourceIndex.Ball).GetComponent<Button>();
        Button coinButton = resourceGroup.transform.GetChild((int)ResourceIndex.Coin).GetComponent<Button>();
        SetLoadingScreenVisible(false);
        // The button that would reload the current minigame scene is disabled, and the home button
        // is hidden only on the main menu.
        switch (scene)
        {
            case GameManager.Scene.MainMenu:
                SetHomeButtonVisible(false);
                ballButton.interactable = true;
                coinButton.interactable = true;
                break;
            case GameManager.Scene.Studio:
                SetHomeButtonVisible(true);
                ballButton.interactable = true;
                coinButton.interactable = true;
                break;
            case GameManager.Scene.Claw:
                SetHomeButtonVisible(true);
                ballButton.interactable = true;
                coinButton.interactable = false;
                break;
            case GameManager.Scene.Plinko:
                SetHomeButtonVisible(true);
                ballButton.interactable = false;
                coinButton.interactable = true;
                break;
            default:
                break;
        }
        // Each minigame manager is subscribed once its scene has loaded, so its Instance is read
        // only after that load.
        switch (scene)
        {
            case GameManager.Scene.Claw:
                ClawManager.Instance.OnCoinDeposited += OnMinigameActive;
                break;
            case GameManager.Scene.Plinko:
                PlinkoManager.Instance.OnBallCreated += OnMinigameActive;
                break;
            default:
                break;
        }
    }

    private void OnBallCountUpdated(int count, System.TimeSpan timer)
    {
        if (count == 0)
        {
            // With no balls left, the text shows the timer as minutes and seconds, e.g. 1 minute 5
            // seconds gives 01:05.
            ballText.text = string.Format("{0:D2}:{1:D2}", timer.Minutes, timer.Seconds);
        }
        else
        {
            // Otherwise the count is padded to two digits, e.g. 3 gives x03 and 12 gives x12.
            ballText.text = "x" + count.ToString("00");
        }
    }

    private void OnCoinCountUpdated(int count)
    {
        coinText.text = "x" + count.ToString("00");
    }

    /// <summary>
    /// While a minigame runs, every active button under this UI is made non-interactive. When it
    /// ends they are re-enabled, and then the current scene's own minigame button is turned back
    /// off, matching OnSceneLoadedCallback.
    /// </summary>
    private void OnMinigameActive(bool minigameActive)
    {
        // activate all buttons as needed
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            // Inactive or disabled buttons are left as they are.
            if (button.isActiveAndEnabled)
            {
                button.interactable = !minigameActive;
            }
        }
        if (!minigameActive)
        {
            // deactivate the coin button if in clawscene, ball button if in plinkoscene
            Button ballButton = resourceGroup.transform.GetChild((int)ResourceIndex.Ball).GetComponent<Button>();
            Button coinButton = resourceGroup.transform.GetChild((int)ResourceIndex.Coin).GetComponent<Button>();
            switch (gameManager.CurrentScene)
            {
                case GameManager.Scene.Claw:
                    coinButton.interactable = false;
                    break;
                case GameManager.Scene.Plinko:
                    ballButton.interactable = false;
                    break;
                default:
                    break;
            }
        }
    }

    private void SetHomeButtonVisible(bool visible)
    {
        homeButton.SetActive(visible);
    }

    private void SetLoadingScreenVisible(bool visible)
    {
        loadingScreen.SetActive(visible);
    }

    private void SetResourceGroupVisible(bool visible)
    {
        resourceGroup.SetActive(visible);
    }
}
