using UnityEngine;
using System;

public static class ToolsEx
{
    /// <summary>
    /// Finds the child named childName at any depth under go, inactive ones included, and returns
    /// its component of the given type (or the child itself for GameObject).
    /// </summary>
    public static object FindScriptInChild(GameObject go, Type type, string childName)
    {
        Transform child = FindChild(go.transform, childName);
        if (child == null)
        {
            return null;
        }
        if (type == typeof(GameObject))
        {
            return child.gameObject;
        }
        return child.GetComponent(type);
    }

    private static Transform FindChild(Transform parent, string childName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == childName)
            {
                return child;
            }
            Transform found = FindChild(child, childName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
