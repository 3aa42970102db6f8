/*
 * Finds a descendant GameObject by name at any depth, optionally returning one of its components.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// The descendant of that name at any depth, or null.
    /// </summary>
    public static GameObject FindChild(this GameObject gameObject, string name)
    {
        Transform child = FindChild(gameObject.transform, name);
        return child == null ? null : child.gameObject;
    }

    public static T FindChild<T>(this GameObject gameObject, string name)
    {
        GameObject child = gameObject.FindChild(name);
        // A found object without a T still gives GetComponent's result, not default(T).
        return child == null ? default(T) : child.GetComponent<T>();
    }

    static Transform FindChild(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            // Pre-order: a child is tested before its descendants and its whole subtree before the
            // next sibling, so with duplicate names the first found wins.
            if (child.gameObject.name == name)
            {
                return child;
            }

            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}
