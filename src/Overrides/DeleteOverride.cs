/*
 * Destroys the matched object at once, together with all its children.
 */
using UnityEngine;

namespace DLAsset.Overrides;

public class DeleteOverride : AssetOverrideBase
{
    protected override bool Override(GameObject original)
    {
        DestroyImmediate(original);
        return true;
    }
}
