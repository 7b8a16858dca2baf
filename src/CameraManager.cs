/*
 * Switches between a list of Cinemachine cameras by raising the chosen camera's priority above the
 * rest, and starts on camera 0. Listeners get OnCameraSwapStarted at once. A coroutine polls the
 * brain until its blend ends and then raises OnCameraSwapFinished. IsCameraActive is true only for
 * the current index once no blend is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.Cinemachine;

/// <summary>
/// Manages CineMachine cameras in the scene.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance { get; private set; }

    [SerializeField] private CinemachineBrain brain;
    [SerializeField] private List<CinemachineCamera> cameras = new List<CinemachineCamera>();

    public Action<int> OnCameraSwapStarted;
    public Action<int> OnCameraSwapFinished;

    /// <summary>
    /// A value of -1 means no camera has been chosen yet, so the first switch has no previous
    /// camera to lower.
    /// </summary>
    private int currentCameraIndex = -1;

    /// <summary>
    /// Perform Setup
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;

        } else {
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        SwitchToCamera(0);
    }

    /// <summary>
    /// Toggles the current camera to the next camera available in the list. If the
    /// end of the list is reached, it loops back to the first camera.
    /// </summary>
    public void ToggleCamera() {
        // The index wraps around, so with 3 cameras the index goes from 2 to 3, which is reset to
        // 0.
        int nextVCamIndex = currentCameraIndex + 1;
        if (nextVCamIndex >= cameras.Count) {
            nextVCamIndex = 0;
        }
        SwitchToCamera(nextVCamIndex);
    }

    /// <summary>
    /// Switches the current camera to the camera at the desired index. The index must
    /// be within the cameras list.
    /// </summary>
    public void SwitchToCamera(int index) {
        // An out-of-range index or the current index is ignored, and no events are raised for it.
        if (index == currentCameraIndex || index < 0 || index >= cameras.Count) { return; }

        if (currentCameraIndex != -1) {
            // The old camera drops to 0 and the new one rises to 10, so the brain blends to the
            // one with the higher priority.
            cameras[currentCameraIndex].Priority = 0;
        }
        currentCameraIndex = index;
        cameras[currentCameraIndex].Priority = 10;

        OnCameraSwapStarted?.Invoke(currentCameraIndex);

        // If cameras are switched again quickly, each coroutine reports the index that is current
        // when its own wait ends.
        StartCoroutine(WaitForBlend());
    }

    /// <summary>
    /// Validates that the specified camera is active and not blending screens.
    /// </summary>
    public bool IsCameraActive(int camIndex) {
        return (camIndex == currentCameraIndex && !brain.IsBlending);
    }

    public void AssertNumCameras(int count) {
    }

    private IEnumerator WaitForBlend() {
        // Waits one frame so the brain can pick up the priority change before IsBlending is
        // checked.
        yield return null;

        while (brain.IsBlending) {
            yield return null;
        }

        OnCameraSwapFinished?.Invoke(currentCameraIndex);
    }
}
