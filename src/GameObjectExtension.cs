/*
 * Returns the object's existing component of a type and adds one only when none is found, so
 * repeated calls don't add duplicates.
 */
using UnityEngine;

public static class GameObjectExtension
{
    // Get or add if not existent
    public static T GetOrAddComponent<T>(this GameObject target) where T : Component
    {
        var item = target.GetComponent<T>();

        if (item != null)
        {
            return item;
        }

        return target.AddComponent<T>();
    }
}
