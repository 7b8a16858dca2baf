/*
 * Plays background music and button or swipe sound effects through one shared instance. When
 * GameManager reports a loaded scene, it switches to the default track unless the scene is Studio.
 * It also pauses and resumes the music along with the application.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Handles music and sound effects in the game.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private AudioSource currMusicAudio;
    [SerializeField] private AudioSource buttonClickAudio;
    [SerializeField] private AudioSource swipeAudio;

    [SerializeField] private AudioClip defaultMusicClip;

    private GameManager gameManager;

    /// <summary>
    /// The first instance to wake becomes the shared one, and any later copy destroys its whole
    /// GameObject.
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;

        } else {
            Destroy(this.gameObject);
        }
    }

    private void Start() {
    }

    private void OnEnable() {
        // GameManager.Instance must already be set when this enables, because the next line
        // subscribes without a null check.
        gameManager = GameManager.Instance;
        gameManager.OnSceneLoadedCallback += OnSceneLoadedCallback;
    }

    private void OnDisable() {
        if (gameManager != null) {
            gameManager.OnSceneLoadedCallback -= OnSceneLoadedCallback;
        }
    }

    private void OnSceneLoadedCallback(GameManager.Scene scene) {
        // In the Studio scene the music is left as it is, so whatever track was already playing
        // keeps going.
        if (scene != GameManager.Scene.Studio) {
            PlayMusic(defaultMusicClip);
        }
    }

    private void OnApplicationPause(bool pause) {
        if (pause) {
            currMusicAudio.Pause();
        }
        else {
            currMusicAudio.UnPause();
        }
    }

    public void PlayMusic(AudioClip music) {
        // Passing the clip that is already loaded returns early, so reloading a scene with the
        // same track does not restart it.
        if (music == null || music == currMusicAudio.clip) {
            // Allow for music passed to not be assigned for some scenes
            return;
        }
        if (currMusicAudio.isPlaying) {
            currMusicAudio.Stop();
        }
        currMusicAudio.clip = music;
        currMusicAudio.Play();
    }

    public void playClickSFX() {
        buttonClickAudio.Play();
    }

    public void playSwipeSFX() {
        swipeAudio.Play();
    }
}
