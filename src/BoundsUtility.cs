using UnityEngine;

public static class BoundsUtility
{
    // whether the other collider's bounds lie inside the area's bounds
    public static bool IsWithinBounds(Collider area, Collider other, bool ignoreY)
    {
        return IsWithinBounds(area.bounds, other.bounds, ignoreY);
    }

    // whether the object's colliders would lie inside the area once the object is moved to nextPosition
    public static bool WouldStayWithinBounds(Collider area, GameObject obj, Vector3 nextPosition, bool ignoreY)
    {
        Vector3 offset = nextPosition - obj.transform.position;
        foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
        {
            Bounds moved = collider.bounds;
            moved.center += offset;
            if (!IsWithinBounds(area.bounds, moved, ignoreY))
            {
                return false;
            }
        }
        return true;
    }

    private static bool IsWithinBounds(Bounds area, Bounds inner, bool ignoreY)
    {
        return inner.min.x >= area.min.x && inner.max.x <= area.max.x
            && inner.min.z >= area.min.z && inner.max.z <= area.max.z
            && (ignoreY || (inner.min.y >= area.min.y && inner.max.y <= area.max.y));
    }
}
