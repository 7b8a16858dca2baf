/*
 * Fades out this front piece of the studio once the Studio camera has finished its swap, then
 * loads the studio scene. Each of its materials first takes on the properties of the matching
 * transparent material. A coroutine then lowers alpha by fadeSpeed every frame, and when alpha
 * reaches zero it asks MainMenuManager to load the studio scene.
 */
using System.Collections;
using UnityEngine;

public class StudioModelFront : MonoBehaviour
{
    /// <summary>
    /// These values are compared with CameraManager's swap index, so Studio must stay 3.
    /// </summary>
    enum CameraIndex
    {
        Main,
        Claw,
        Plinko,
        Studio
    }



    [SerializeField] Material[] transparent;
    /// <summary>
    /// The step is applied once per frame, so 0.01 takes about 100 frames to go from 1 to 0, and
    /// the last step can push alpha slightly below zero.
    /// </summary>
    [SerializeField] private float fadeSpeed = 0.01f /* (0,1) */;

    CameraManager cameraManager;
    Renderer rend;

    private float alpha;
    private void Start()
    {
        rend = GetComponent<Renderer>();
        alpha = 1;
    }

    private void OnEnable()
    {
        cameraManager = CameraManager.Instance;
        cameraManager.OnCameraSwapFinished += cameraSwapFinished;
    }

    private void OnDisable()
    {
        cameraManager.OnCameraSwapFinished -= cameraSwapFinished;
    }

    private void cameraSwapFinished(int cameraIndex)
    {
        if (cameraIndex == (int)CameraIndex.Studio)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                // transparent needs at least as many entries as the renderer has materials,
                // matched by index.
                rend.materials[i].CopyPropertiesFromMaterial(transparent[i]);
            }
            StartCoroutine(FadeOut());
        }
    }

    private IEnumerator FadeOut()
    {
        while (alpha > 0)
        {
            alpha -= fadeSpeed;
            for (int i = 0; i < rend.materials.Length; i++)
            {
                Color c = rend.materials[i].color;
                c.a = alpha;
                rend.materials[i].color = c;
            }
            yield return null;
        }

        MainMenuManager.Instance.loadStudioScene();
    }
}
