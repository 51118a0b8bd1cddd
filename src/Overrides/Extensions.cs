/*
 * Transform helpers for an absolute hierarchy path and a world-scale setter, plus two aliases that
 * run one object's overrides against another object. GetComponentByName finds a component by its
 * type name.
 */
using UnityEngine;

namespace DLAsset.Overrides;

public static class Extensions
{
    public static string GetPath(this Transform tform) =>
        tform.parent == null ?
        "/" + tform.name :
        tform.parent.GetPath() + "/" + tform.name;
    
    
    public static void SetGlobalScale (this Transform transform, Vector3 globalScale)
    {
        // Local scale is reset to one first, so lossyScale reflects only the parents. For example,
        // a wanted world scale of 4 under a parent at 2 gives a local scale of 2.
        transform.localScale = Vector3.one;
        transform.localScale = new (globalScale.x/transform.lossyScale.x, globalScale.y/transform.lossyScale.y, globalScale.z/transform.lossyScale.z);
    }

    public static Component GetComponentByName(this GameObject gameObject, string name)
    {
        foreach (var component in gameObject.GetComponents<Component>())
            if (component.GetType().Name == name)
                return component;
        return null;
    }

    public static void ApplyOverrideToOriginal(this GameObject overrideObject, GameObject original) => AssetOverride.ApplyOverride(original, overrideObject);
    public static void ApplyOverrides(this GameObject original, GameObject overrideObject) => AssetOverride.ApplyOverride(original, overrideObject);
}
