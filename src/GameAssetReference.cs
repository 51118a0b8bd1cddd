/*
 * Tries candidate asset paths in order, trimming slashes and spaces, and returns the first asset
 * Resolve produces. If none works, it logs an error and returns default. TryFind reports success
 * through Unity's implicit object-to-bool conversion.
 */
using UnityEngine;

namespace DLAsset;

public static partial class GameAssetReference<T> where T : Object
{
    public static bool TryFind(string[] assetPaths, out T obj) =>
        obj = Find(assetPaths, out _);
    public static bool TryFind(string[] assetPaths, out T obj, out string assetPath) =>
        obj = Find(assetPaths, out assetPath);

    public static T Find(string[] assetPaths)
    {
        return Find(assetPaths, out var _);
    }
    public static T Find(string[] assetPaths, out string assetPath)
    {
        foreach (var fullPath in assetPaths)
            if (TryResolve(assetPath = fullPath.Trim('/', ' '), out var asset))
                return asset;

        DLAsset.Logger.LogError($"Asset couldn't be sourced from any of the assetpaths provided.");
        // Reset because the loop leaves the last tried path in assetPath.
        assetPath = "";
        return default!;
    }

    public static bool TryResolve(string rawAssetPath, out T obj) =>
        obj = Resolve(rawAssetPath);
}
