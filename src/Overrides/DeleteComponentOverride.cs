/*
 * Removes the component named by script from the matched object. It returns false when no name is
 * set or GetComponentByName finds nothing.
 */
using UnityEngine;

namespace DLAsset.Overrides;

public class DeleteComponentOverride : AssetOverrideBase
{
    public string script;
    protected override bool Override(GameObject original)
    {
        if (string.IsNullOrEmpty(script))
        {
            DLAsset.Logger.LogWarning($"No script provided");
            return false;
        }

        var component = original.GetComponentByName(script);
        if (!component)
            return false;
        
        // DestroyImmediate, because Destroy waits until the end of the frame and a hook copies
        // the prefab within the same frame.
        DestroyImmediate(component);
        return true;
    }
}
