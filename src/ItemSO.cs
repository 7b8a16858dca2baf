/*
 * Describes one collectible item as an asset: its category, type, name, rarity, prefab, image, and
 * local transforms for the prefab and the inventory image. The material and music fields can be
 * read only for categories that use them. Their getters, and the Material and Music properties
 * that call them, throw for any other category.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Item", menuName = "Magicklaw/Item")]
public class ItemSO : ScriptableObject
{
    public ItemCategory ItemCategory;
    public ItemType ItemType;
    public string Name;

    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private Material overrideMaterial;
    [SerializeField]
    private AudioClip music;
    [SerializeField]
    private Sprite image;


    public float ClawMaterialTiling = 1;
    public float StudioMaterialTiling = 1;

    [Header("Local Prefab Transform")]
    [SerializeField]
    private Vector3 prefabPosition = Vector3.zero;
    [SerializeField]
    private Quaternion prefabRotation = Quaternion.identity;
    [SerializeField]
    private Vector3 prefabScale = Vector3.one;

    [Header("Local Inventory Image Transform")]
    [SerializeField]
    private Vector3 imagePosition = Vector3.zero;
    [SerializeField]
    private Quaternion imageRotation = Quaternion.identity;
    [SerializeField]
    private Vector3 imageScale = Vector3.one;

    public Rarity Rarity;


    // Accessors.
    public int ItemCategoryInt { get => (int)ItemCategory; }
    public int ItemInt { get => (int)ItemType; }

    public GameObject Prefab { get => prefab; }

    /// <summary>
    /// Reading this on an item outside the Wallpaper, Flooring or Music categories throws, so check
    /// ItemCategory first.
    /// </summary>
    public Material Material { get => GetMaterial(); }

    public AudioClip Music { get => GetMusic(); }
    public Sprite Image { get => image; }

    public int RarityInt { get => (int)Rarity; }

    public Vector3 PrefabPosition { get => prefabPosition; }

    public Quaternion PrefabRotation { get => prefabRotation; }

    public Vector3 PrefabScale { get => prefabScale; }

    public Vector3 ImagePosition { get => imagePosition; }

    public Quaternion ImageRotation { get => imageRotation; }

    public Vector3 ImageScale { get => imageScale; }

    //--------Function Definitions-----------------------

    public Material GetMaterial()
    {
        // Wallpaper, Flooring and Music items may return the override material, which can be null
        // if none is assigned. Every other category throws InvalidOperationException.
        if (ItemCategory != ItemCategory.Wallpaper && ItemCategory != ItemCategory.Flooring && ItemCategory != ItemCategory.Music)
        {
            throw new InvalidOperationException("Cannot get material for item of category: " + ItemCategory.getRawCategoryName());
        };

        return overrideMaterial;
    }

    public AudioClip GetMusic()
    {
        // Only Music items may return a clip.
        if (ItemCategory != ItemCategory.Music)
        {
            throw new InvalidOperationException("Cannot get audio clip for item of category: " + ItemCategory.getRawCategoryName());
        };

        return music;
    }

    public void Print()
    {
        // For an item named Lamp with type value 3 and rarity value 1, this logs "Lamp: Type 3,
        // Rarity 1".
        Debug.Log(Name + ": Type " + ItemInt + ", Rarity " + RarityInt);
    }
}
