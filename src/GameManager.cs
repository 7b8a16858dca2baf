/*
 * Keeps one persistent instance that owns the current scene, the coin count and a capped ball
 * count, saving each count to PlayerPrefs on every change. Balls refill from real clock time.
 * timeOfLastBall marks the start of the current refill period, and Update credits each whole hour
 * (or minute with useMinutes) that has passed, then moves the mark forward by exactly that much.
 * When the app pauses or loses focus, saveTime stores the mark and clears it, which stops Update.
 * loadTime later credits the time spent away and restores the mark. Listeners subscribe to the
 * Action fields to hear about scene loads and count changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Values match scene build indices. Start casts the active build index to this enum and
    /// CustomSceneLoader loads by the cast int, so the build order must follow these numbers.
    /// </summary>
    public enum Scene
    {
        Cutscene = 0,
        MainMenu = 1,
        Studio = 2,
        Claw = 3,
        Plinko = 4,
        None = 5,
    }

    [Header("Resolution")]
    [SerializeField]
    private int width = 416;
    [SerializeField]
    private int height = 900;
    [SerializeField]
    private bool fullScreen;

    [Header("Ball Respawn")]
    [SerializeField]
    private bool useMinutes;
    [SerializeField]
    private int maxBallCount = 5;
    [SerializeField]
    private int initialBallCount = 3;
    [SerializeField]
    private int intialCoinCount = 1;
    [SerializeField]
    private float updateTimerInterval;
    [SerializeField]
    private float updateTimer;

    private Scene currentScene;

    private int ballCount;
    private int coinCount;

    /// <summary>
    /// Start of the current refill period. It is null while saved away by saveTime, which makes
    /// Update skip refills.
    /// </summary>
    private DateTime? timeOfLastBall;

    public Action<Scene> OnSceneLoadingCallback;
    public Action<Scene> OnSceneLoadedCallback;
    public Action<int> OnCoinCountUpdated;
    public Action<int, TimeSpan> OnBallCountUpdated;

    // SINGLETON
    public static GameManager Instance { get; private set; }

    public Scene CurrentScene => currentScene;

    /// <summary>
    /// The number of balls currently held.
    /// </summary>
    public int BallCount => ballCount;
    /// <summary>
    /// The number of coins currently held.
    /// </summary>
    public int CoinCount => coinCount;

    // Setup singleton instance
    private void Awake()
    {
        // The first instance survives scene loads and any later copy is destroyed, so a single
        // GameManager holds the counts.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        Screen.SetResolution(width, height, fullScreen);
        Screen.orientation = ScreenOrientation.Portrait;

        // Casts the build index straight to Scene, so index 3 is read as Claw.
        currentScene = (Scene)SceneManager.GetActiveScene().buildIndex;

        OnSceneLoadedCallback?.Invoke(currentScene);

        // Stored counts are used only when both keys exist. Otherwise both start from the
        // inspector defaults and are written out at once.
        if (PlayerPrefs.HasKey("BallCount") && PlayerPrefs.HasKey("CoinCount"))
        {
            ballCount = PlayerPrefs.GetInt("BallCount");
            coinCount = PlayerPrefs.GetInt("CoinCount");
        }
        else
        {
            ballCount = initialBallCount;
            coinCount = intialCoinCount;

            PlayerPrefs.SetInt("BallCount", ballCount);
            PlayerPrefs.SetInt("CoinCount", coinCount);
            PlayerPrefs.Save();
        }

        // Runs before the counts are announced because invokeBallCountUpdatedAction reads
        // timeOfLastBall.Value, and loadTime always leaves it set.
        loadTime();

        invokeBallCountUpdatedAction();
        OnCoinCountUpdated?.Invoke(coinCount);
    }

    private void OnDestroy()
    {
        saveTime();
    }

    private void Update()
    {
        if (timeOfLastBall != null)
        {
            DateTime now = DateTime.Now;
            TimeSpan difference = now.Subtract(timeOfLastBall.Value);

            // Counts whole periods elapsed, truncated: 1 h 50 min gives 1 in hour mode, or 110
            // with useMinutes.
            int periodsSince = (int)difference.TotalHours;

            if (useMinutes)
            {
                periodsSince = (int)difference.TotalMinutes;
            }

            // Credits the whole periods and advances the mark by exactly that many, keeping the
            // leftover. With the mark at 10:00 and now 11:20 in hour mode, it adds one ball and
            // sets the mark to 11:00. The mark advances even when AddBalls returns false at the
            // cap.
            if (periodsSince > 0)
            {
                AddBalls(periodsSince);
                if (!useMinutes)
                {
                    difference = new TimeSpan(periodsSince, 0, 0);
                }
                else
                {
                    difference = new TimeSpan(0, periodsSince, 0);
                }
                timeOfLastBall = timeOfLastBall.Value.AddTicks(difference.Ticks);
                updateTimer = 0;
            }
            else if (ballCount == 0)
            {
                // With no balls, the countdown is re-sent every updateTimerInterval seconds.
                // Time.deltaTime is scaled, so this stalls while timeScale is 0.
                updateTimer += Time.deltaTime;

                if (updateTimer > updateTimerInterval)
                {
                    invokeBallCountUpdatedAction(difference);
                    updateTimer = 0;
                }
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Pause and focus loss both save. saveTime does nothing once timeOfLastBall is null, so
        // the second call cannot overwrite the first saved mark.
        if (pause)
        {
            saveTime();
        }
        else
        {
            loadTime();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            saveTime();
            // Freezing scaled time while unfocused also stops scaled-time work such as the
            // updateTimer countdown.
            Time.timeScale = 0.0f;
        }
        else
        {
            loadTime();
            Time.timeScale = 1.0f;
        }
    }

    private IEnumerator CustomSceneLoader(Scene scene)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync((int)scene);
        // Activation is held back. Unity reports progress up to 0.9, and at that point the loop
        // below releases it.
        asyncLoad.allowSceneActivation = false;

        float timer = 0;

        while (!asyncLoad.isDone)
        {
            timer += Time.deltaTime;

            // After one second of loading, OnSceneLoadingCallback fires on every frame until the
            // load finishes, so listeners get repeated calls.
            if (timer > 1f)
            {
                OnSceneLoadingCallback?.Invoke(scene);
            }

            if (asyncLoad.progress >= 0.9f)
            {
                asyncLoad.allowSceneActivation = true;
            }

            yield return null;
        }

        // currentScene changes only after activation, so SetScene compares against the old scene
        // while a load is running.
        currentScene = scene;
        timer = 0;

        OnSceneLoadedCallback?.Invoke(scene);
    }

    public void SetScene(Scene scene)
    {
        // A request for the scene that is already current is ignored.
        if (scene == currentScene)
        {
            return;
        }
        StartCoroutine(CustomSceneLoader(scene));
    }

    public void LoadClawScene()
    {
        SetScene(Scene.Claw);
    }

    public void LoadPlinkoScene()
    {
        SetScene(Scene.Plinko);
    }

    public void LoadStudioScene()
    {
        SetScene(Scene.Studio);
    }

    public void LoadMainMenuScene()
    {
        SetScene(Scene.MainMenu);
    }

    /// <summary>
    /// Adds one ball to the ball count.
    /// If the ball count is at max already then it won't add the ball.
    /// You can use the return value to check if there was space for the ball in the count.
    /// </summary>
    /// <returns>Whether there was space for the ball.</returns>
    public bool AddBall()
    {
        return AddBalls(1);
    }

    /// <summary>
    /// Adds the specified number of balls to the ball count.
    /// If the ball count is at max already then it won't add those balls.
    /// You can use the return value to check if there was space for any of the balls in the count.
    /// </summary>
    /// <param name="amount">The number of balls to add.</param>
    /// <returns>Whether there was space for at least one ball to add.</returns>
    /// <exception cref="ArgumentException">If the amount passed is lower than 1.</exception>
    public bool AddBalls(int amount = 1)
    {
        if (amount <= 0)
        {
            throw new ArgumentException("Amount must be positive value! Passed: " + amount);
        }

        // At the cap the call returns false, and nothing is announced or saved.
        if (ballCount >= maxBallCount)
        {
            return false;
        }

        // Clamps to maxBallCount: with 4 balls and a cap of 5, adding 3 gives 5 and still returns
        // true.
        ballCount = Math.Min(amount + ballCount, maxBallCount);
        invokeBallCountUpdatedAction();

        PlayerPrefs.SetInt("BallCount", ballCount);
        PlayerPrefs.Save();

        return true;
    }

    /// <summary>
    /// Removes one ball from the ball count.
    /// You can use the return value to check if there were any balls left
    /// and it therfore successfully removed one ball from the count.
    /// </summary>
    /// <returns>Whether there were any balls left to remove.</returns>
    public bool RemoveBall()
    {
        return RemoveBalls(1);
    }

    /// <summary>
    /// Removes the specified number of balls from the ball count.
    /// If the ball count is lower than the passed amount no balls will be removed.
    /// You can use the return value to check if there were enough balls left to remove.
    /// </summary>
    /// <param name="amount">The number of balls to remove.</param>
    /// <returns>Whether there were enough balls left to remove.</returns>
    /// <exception cref="ArgumentException">Thrown when the amount passed is lower than 1.</exception>
    public bool RemoveBalls(int amount = 1)
    {
        if (amount <= 0)
        {
            throw new ArgumentException("Amount must be positive value! Passed: " + amount);
        }

        // All or nothing: with 2 balls, removing 3 returns false and leaves the count unchanged,
        // so the result below is at least zero.
        if (ballCount < amount)
        {
            return false;
        }

        ballCount = Math.Max(ballCount - amount, 0);
        invokeBallCountUpdatedAction();

        PlayerPrefs.SetInt("BallCount", ballCount);
        PlayerPrefs.Save();

        return true;
    }

    public bool AddCoin()
    {
        return AddCoins(1);
    }

    public bool AddCoins(int amount)
    {
        if (amount <= 0)
        {
            throw new ArgumentException("Amount must be positive value! Passed: " + amount);
        }

        // Coins have no upper cap, and any positive amount is accepted, so this always returns
        // true.
        coinCount += amount;

        OnCoinCountUpdated?.Invoke(coinCount);

        PlayerPrefs.SetInt("CoinCount", coinCount);
        PlayerPrefs.Save();
        return true;
    }

    public bool RemoveCoin()
    {
        return RemoveCoins(1);
    }

    public bool RemoveCoins(int amount)
    {
        if (amount <= 0)
        {
            throw new ArgumentException("Amount must be positive value! Passed: " + amount);
        }

        // All or nothing, like RemoveBalls: an amount above the current coins changes nothing and
        // returns false.
        if (coinCount < amount)
        {
            return false;
        }

        coinCount = Math.Max(coinCount - amount, 0);

        OnCoinCountUpdated?.Invoke(coinCount);

        PlayerPrefs.SetInt("CoinCount", coinCount);
        PlayerPrefs.Save();

        return true;
    }

    public void quit()
    {
        Application.Quit();
    }

    private void loadTime()
    {
        // Credits the whole periods between the saved mark and now, then sets the mark back from
        // now by the leftover. With the mark at 10:00 and now 12:30 in hour mode, it adds two
        // balls, and the leftover 30 minutes puts the new mark at 12:00.
        if (PlayerPrefs.HasKey("PauseTime"))
        {
            DateTime pauseTime = new DateTime(long.Parse(PlayerPrefs.GetString("PauseTime", "0")));

            timeOfLastBall = DateTime.Now;

            TimeSpan difference = timeOfLastBall.Value.Subtract(pauseTime);

            int periodsSince = (int)difference.TotalHours;

            if (useMinutes)
            {
                periodsSince = (int)difference.TotalMinutes;
            }

            if (periodsSince > 0)
            {
                AddBalls(periodsSince);
                if (!useMinutes)
                {
                    difference = difference.Subtract(new TimeSpan(periodsSince, 0, 0));
                }
                else
                {
                    difference = difference.Subtract(new TimeSpan(0, periodsSince, 0));
                }
            }

            timeOfLastBall = timeOfLastBall.Value.AddTicks(-difference.Ticks);

            // Deleting the key means a later loadTime with no new save falls through to the null
            // check instead of crediting the same time again.
            PlayerPrefs.DeleteKey("PauseTime");
            PlayerPrefs.Save();
        }
        else if (timeOfLastBall == null)
        {
            // With no saved mark and no current one, a fresh period starts now; an existing mark
            // is kept.
            timeOfLastBall = DateTime.Now;
        }
    }

    private void saveTime()
    {
        // Stores the mark as tick text and clears it, stopping refills in Update until loadTime
        // restores it.
        if (timeOfLastBall != null)
        {
            PlayerPrefs.SetString("PauseTime", timeOfLastBall.Value.Ticks.ToString());
            PlayerPrefs.Save();
            timeOfLastBall = null;
        }
    }

    private void invokeBallCountUpdatedAction()
    {
        DateTime now = DateTime.Now;
        TimeSpan difference = now.Subtract(timeOfLastBall.Value);

        invokeBallCountUpdatedAction(difference);
    }

    private void invokeBallCountUpdatedAction(TimeSpan difference)
    {
        // Time left in the current period: 20 minutes elapsed in hour mode gives 40 minutes
        // remaining.
        TimeSpan time = new TimeSpan(1, 0, 0).Subtract(difference);

        if (useMinutes)
        {
            time = new TimeSpan(0, 1, 0).Subtract(difference);
        }

        OnBallCountUpdated?.Invoke(ballCount, time);
    }
}
