/*
 * Replaces the wallpaper or flooring material on the studio model's renderer, with the enum values
 * serving as material slots 0 and 1.
 */
using UnityEngine;

public class StudioModel : MonoBehaviour
{
    public enum RendererMaterialIndex
    {
        Wallpaper,
        Flooring
    }


    Renderer studioModelRenderer;

    void Awake()
    {
        studioModelRenderer = GetComponent<Renderer>();
    }

    public void SetWallpaper(Material wallpaper)
    {
        // Renderer.materials returns a copy of the array, so the slot is changed in that copy and
        // the whole array is assigned back.
        Material[] mats = studioModelRenderer.materials;

        mats[(int)RendererMaterialIndex.Wallpaper] = wallpaper;

        studioModelRenderer.materials = mats;
    }

    public void SetFlooring(Material flooring)
    {
        Material[] mats = studioModelRenderer.materials;

        mats[(int)RendererMaterialIndex.Flooring] = flooring;

        studioModelRenderer.materials = mats;
    }
}
