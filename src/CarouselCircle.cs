/*
 * Spreads this object's child transforms evenly around a circle at Start, then turns a separate
 * camera pivot about the Y axis so it faces a chosen slot. Rotate tweens the pivot to an absolute
 * angle with DOTween, stopping any tween still running, while RotateInstant adds a rotation at
 * once. Both divide by the child count, so Start must have collected the children before either is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class CarouselCircle : MonoBehaviour
{
    [SerializeField] private float placementRadius;
    [SerializeField] private float rotationTime = 0.7f;
    [SerializeField] GameObject cameraRotationPoint;
    List<Transform> children = new List<Transform>();

    Sequence animSequence;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in gameObject.transform)
        {
            children.Add(child);
        }

        for (int i = 0; i < children.Count; i++)
        {
            // Slot i sits at 2π·i/n, shifted back a quarter turn. With 3 children, i=0 gives −π/2,
            // so sin=−1 and cos=0, and the child lands at (0,0,−1)·radius.
            float angle = Mathf.PI * 2f / children.Count * i - Mathf.PI / 2f;
            float x = MathF.Sin(angle);
            float z = MathF.Cos(angle);

            // Sin and cos are swapped into z and x here, so angles run from the −Z side rather
            // than from +X.
            Vector3 newPos = new Vector3(z, 0, x);

            Vector3 pos = gameObject.transform.position + newPos * placementRadius;
            // Each child keeps its own height and only moves in the horizontal plane.
            pos.y = children[i].position.y;
            children[i].position = pos;

        }

        animSequence = DOTween.Sequence();
    }

    public void Rotate(int dir,int startOption)
    {
        // Kill(false) stops a turn that is still playing without snapping it to its end, so the
        // new tween starts from the current mid-turn angle.
        animSequence.Kill(false);

        animSequence = DOTween.Sequence();
        
        // Integer math multiplies before dividing, and the result is an absolute target that is
        // not wrapped. With 3 children, dir=2 and startOption=2 give 4*360/3 = 480°, which faces
        // the same way as 120°.
        float yRot = (dir + startOption) * 360 / children.Count;

        animSequence.Append(cameraRotationPoint.transform.DORotate(new Vector3(0, yRot, 0), rotationTime).OnComplete(() => { }));
    }
    public void RotateInstant(int point)
    {
        float yRot = (point) * 360 / children.Count;

        // Transform.Rotate adds to the current rotation, so the result matches slot point only
        // while the pivot still has its starting rotation.
        cameraRotationPoint.transform.Rotate(new Vector3(0, yRot, 0));
    }
}
