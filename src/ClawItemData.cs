/*
 * A prize capsule in the claw machine. Initialize puts the item's model inside the capsule with the
 * item's local prefab transform, and for a Legendary item adds the effect around that model.
 */
using UnityEngine;

public class ClawItemData : MonoBehaviour
{
    public ItemSO ItemSO;
    public GameObject LegendaryEffect = null;

    public void Initialize()
    {
        GameObject model = Instantiate(ItemSO.Prefab, transform);
        model.transform.localPosition = ItemSO.PrefabPosition;
        model.transform.localRotation = ItemSO.PrefabRotation;
        model.transform.localScale = ItemSO.PrefabScale;

        if (ItemSO.Rarity == Rarity.Legendary)
        {
            GameObject fx = Instantiate(LegendaryEffect, gameObject.transform);
            MeshRenderer mr = model.GetComponentInChildren<MeshRenderer>();
            ParticleSystem.ShapeModule shape = fx.GetComponentInChildren<ParticleSystem>().shape;
            shape.meshRenderer = mr;
        }
    }
}
