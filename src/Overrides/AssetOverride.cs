/*
 * Builds and caches modified copies of game prefabs. A hidden, inactive store object that persists
 * across scenes holds the copies as children named by overrideUuid. GetOverridenPrefab returns an
 * existing child with that name. Otherwise it clones the original into the store and runs every
 * AssetOverrideBase under overrideObject against the matching object in the clone. The store is
 * inactive, so the clones stay dormant and act as prefabs for the hooks to instantiate from.
 */
using System;
using UnityEngine;

namespace DLAsset.Overrides;

public class AssetOverride : MonoBehaviour
{
    [Tooltip("try not to include \"/\" in the uuid, idk what happens but i dont think its good things")]
    public string overrideUuid = "";
    public GameObject overrideObject;

    private static GameObject _prefabStore;

    public static bool TryGetPrefabStore(out GameObject obj)
    {
        return obj = GetPrefabStore();
    }

    public static GameObject GetPrefabStore()
    {
        try
        {
            // The Unity null check also treats a destroyed store as missing, so a new one is
            // created.
            if (_prefabStore)
                return _prefabStore;
            
            _prefabStore = new("DlAssetPrefabOverrideStore");
            _prefabStore.SetActive(false);
            // DontDestroyOnLoad keeps cached copies alive across scene loads. HideAndDontSave
            // keeps the store out of the hierarchy and out of saved scenes.
            DontDestroyOnLoad(_prefabStore);
            _prefabStore.hideFlags = HideFlags.HideAndDontSave;
            return _prefabStore;
        }
        catch (Exception e)
        {
            DLAsset.Logger.LogError("Failed initializing prefabSource");
            DLAsset.Logger.LogError(e);
        }
        return null;
    }

    public GameObject GetOverridenPrefab(GameObject original)
    {
        if (!original)
        {
            DLAsset.Logger.LogError($"Original object is null.");
            return null;
        }
        if (string.IsNullOrEmpty(overrideUuid))
        {
            DLAsset.Logger.LogError($"Cant get overriden prefab because the override uuid is not set.");
            return null;
        }
        if (!TryGetPrefabStore(out var store))
        {
            DLAsset.Logger.LogError($"Cant get overriden prefab because prefab store could not be fetched.");
            return null;
        }
        
        // Transform.Find reads "/" as a hierarchy separator, which is why the uuid tooltip warns
        // against it. Reusing a uuid returns the first copy even if this overrideObject differs.
        var existing = store.transform.Find(overrideUuid);
        if (existing)
        {
            DLAsset.Logger.LogInfo($"object with uuid {overrideUuid} already exists, returning that instead.");
            return existing.gameObject;
        }
        if (!overrideObject)
        {
            DLAsset.Logger.LogError($"Cant get overriden prefab because the override uuid does not exist in the prefab storage and the override object is null.");
            return null;
        }

        var override_ = Instantiate(original, store.transform);
        override_.name = overrideUuid;
        override_.ApplyOverrides(overrideObject);

        // An override can destroy the object it receives with DestroyImmediate. If that happens to
        // the copy itself, the Unity null check catches it here.
        if (!override_)
        {
            DLAsset.Logger.LogError("idek how this happened, the object we *just* made *just* deleted itself.");
            return null;
        }
        
        return override_;
    }

    public static void ApplyOverride(GameObject original, GameObject overrideObject)
    {
        string overridePath = overrideObject.transform.GetPath();
        AssetOverrideBase[] overrides = overrideObject.GetComponentsInChildren<AssetOverrideBase>();

        if (overrides.Length == 0)
            DLAsset.Logger.LogWarning($"No assetoverrides have been found in override gameobject \"{overridePath}\"");
        
        for (int i = 0; i < overrides.Length; i++)
        {
            var override_ = overrides[i];
            var path = override_.transform.GetPath();
            // Removes overrideObject's own path prefix. For example, an override at
            // "/Ov/Chair/Seat/Leg" under "/Ov/Chair" gives "/Seat/Leg", which is found as
            // "Seat/Leg" below the copy's root.
            var assetPath = path[overridePath.Length..];
            var original_ = original.transform.Find(assetPath.TrimStart('/'))?.gameObject;
            // A path with no match, such as one below an object that an earlier DeleteOverride
            // removed, is skipped so the remaining overrides still run.
            if (!original_)
            {
                DLAsset.Logger.LogWarning($"No object at \"{assetPath}\" in the copy for the override at \"{path}\", skipping it");
                continue;
            }
            
            override_.ApplyOverride(original_);
        }
    }
}
