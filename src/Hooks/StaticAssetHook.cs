/*
 * Places a local, non-networked copy of the found asset, or of its overridden store copy, as a
 * child of this hook. It can zero the copy's local position and rotation so the copy sits exactly
 * at the hook.
 */
using Photon.Pun;
using UnityEngine;

namespace DLAsset.Hooks;

public class StaticAssetHook : AssetHookBase
{
    public bool resetLocalPosition = true, resetLocalRotation = true;

    public override GameObject InitAsset()
    {
        var paths = assetPaths.Split('\n');

        if (!GameAssetReference<GameObject>.TryFind(paths, out var asset))
            return null;
        if (TryGetComponent<Overrides.AssetOverride>(out var override_))
            asset = override_.GetOverridenPrefab(asset);
        if (!asset)
            return null;

        // The instance is created under this hook rather than under the inactive store, so it
        // follows this hook's active state.
        var obj = Instantiate(asset, transform);
        if (resetLocalPosition) obj.transform.localPosition = Vector3.zero;
        if (resetLocalRotation) obj.transform.localRotation = Quaternion.identity;
        return obj;
    }
}
