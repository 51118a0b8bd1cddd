/*
 * Resolves one "asset?hierarchy" path. The part before the first '?' is loaded from Resources.
 * The part after it is a hierarchy path as GetPath writes it, starting with the root's own name
 * ("/Chair/Seat"), and picks that object in the loaded asset. Gives null when nothing matches.
 */
using UnityEngine;

namespace DLAsset;

public static partial class GameAssetReference<T> where T : Object
{
    public static T Resolve(string rawAssetPath)
    {
        var parts = rawAssetPath.Split('?', 2);
        var asset = Resources.Load<T>(parts[0]);
        var hierarchyPath = parts.Length == 1 ? "" : parts[1].Trim('/');
        if (hierarchyPath == "")
            return asset;
        if (!(asset is GameObject root))
            return null;

        var names = hierarchyPath.Split('/', 2);
        var target = names[0] != root.name ? null : names.Length == 1 ? root.transform : root.transform.Find(names[1]);
        return target ? target.gameObject as T : null;
    }
}
