/*
 * Searches the transform and its children depth-first and returns the first one whose name
 * matches, or null if none does.
 */
using UnityEngine;

public static class Extensions
{
    public static Transform Search(this Transform target, string name)
    {
        if(target.name == name)return target;
        for(int i = 0; i < target.childCount; ++i)
        {
            var found = Search(target.GetChild(i), name);
            if(found != null)return found;
        }
        return null;
    }
}
