using UnityEngine;

public static class CameraUtility
{
    // casts a ray from the main camera through the screen point; true with the nearest hit on the mask
    public static bool GetWorldPositionFromTouchPoint(Vector2 point, LayerMask mask, out Vector3 world)
    {
        Ray ray = Camera.main.ScreenPointToRay(point);
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, mask))
        {
            world = hit.point;
            return true;
        }
        world = Vector3.zero;
        return false;
    }
}
