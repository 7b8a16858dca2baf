/*
 * Controls how a studio item looks and whether it may be placed. Initialize spawns the item's
 * prefab as a child. For trinkets it also adds a kinematic Rigidbody, records the original
 * material colours and, for legendary rarity, attaches a particle effect that emits from the
 * item's mesh. While unplaced, the item is tinted green when placeable and red while it overlaps
 * another "Studio Item" trigger, and placing it restores the recorded colours. Overlaps are
 * tracked in colliding, which trigger exits and destroyed items keep up to date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StudioItemData : MonoBehaviour
{
    public ItemSO ItemSO;
    public bool isNew = true;
    public GameObject LegendaryEffect = null;

    bool placeable  = true;
    List<StudioItemData> colliding = new List<StudioItemData>();

    public void Initialize()
    {
        Instantiate(ItemSO.Prefab, Vector3.zero, ItemSO.PrefabRotation, transform);
        
        if(ItemSO.ItemCategory == ItemCategory.Trinket)
        {
            // A kinematic Rigidbody lets Unity send trigger callbacks for this item without
            // physics moving it.
            Rigidbody rg = gameObject.AddComponent<Rigidbody>();
            rg.isKinematic = true;
            Renderer renderer = gameObject.GetComponentInChildren<Renderer>();
            // baseColors is filled only here, for trinkets, and SetPlaced(true) reads it by
            // material index.
            baseColors = new Color[renderer.materials.Length];
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                baseColors[i] = renderer.materials[i].color;
            }

            if (ItemSO.Rarity == Rarity.Legendary)
            {
                GameObject fx = Instantiate(LegendaryEffect, gameObject.transform);
                MeshRenderer mr = gameObject.GetComponentInChildren<MeshRenderer>();
                // Assigning to this shape module writes through to the particle system, so the
                // effect emits from the item's own mesh.
                ParticleSystem.ShapeModule shape = fx.GetComponentInChildren<ParticleSystem>().shape;
                shape.meshRenderer = mr;
            }

        }

        // A new item starts unplaced, and because placeable starts true, it is tinted green.
        SetPlaced(false);
    }

    bool placed;
    Color[] baseColors;

    public void SetPlaced(bool isPlaced)
    {
        placed = isPlaced;

        Renderer rend = gameObject.GetComponentInChildren<Renderer>();

        if (isPlaced)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                rend.materials[i].color = baseColors[i];
            }
            return;
        }
        else if(placeable)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                rend.materials[i].color = Color.green;
            }
        }
        else
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                rend.materials[i].color = Color.red;
            }
        }
    }

    public bool GetPlaced()
    {
        return placed;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Studio Item"))
        {
            if (!placed)
            {
                Renderer renderer = gameObject.GetComponentInChildren<Renderer>();
                for (int i = 0; i < renderer.materials.Length; i++)
                {
                    renderer.materials[i].color = Color.red;
                }
            }

            // Each trigger entry adds one entry, so an item with several colliders can appear more
            // than once. Each exit removes one entry, so the list tracks overlapping collider
            // pairs.
            colliding.Add(other.gameObject.GetComponentInParent<StudioItemData>());

            placeable = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Studio Item"))
        {
            RemoveColliding(other.gameObject.GetComponentInParent<StudioItemData>());
        }
    }

    public void RemoveColliding(StudioItemData other)
    {
        colliding.Remove(other);

        // The item becomes placeable again only when its last overlap is gone.
        if (colliding.Count <= 0)
        {
            if(!placed)
            {
                Renderer renderer = gameObject.GetComponentInChildren<Renderer>();
                for (int i = 0; i < renderer.materials.Length; i++)
                {
                    renderer.materials[i].color = Color.green;
                }
            }

            placeable = true;
        }
    }

    public void OnDestroy()
    {
        // Each overlapping item is told to drop this one, so it does not keep counting an overlap
        // with an item that no longer exists.
        foreach (StudioItemData data in colliding)
        {
            data.RemoveColliding(this);
        }
    }

    public bool IsPlaceable()
    {
        return placeable;
    }
}
