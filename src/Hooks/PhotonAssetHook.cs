/*
 * Makes a game asset, or its overridden copy, spawnable through Photon, and spawns one networked
 * instance at this hook on the master client only. Every client first registers the asset in the
 * prefab pool's ResourceCache, using the asset path as key, or the store name plus uuid when an
 * AssetOverride is attached. That way the name sent by PhotonNetwork.Instantiate resolves on every
 * client that ran the same hook. Registration always happens before the master check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DLAsset.Overrides;
using Photon.Pun;
using UnityEngine;

namespace DLAsset.Hooks;

public class PhotonAssetHook : AssetHookBase
{
    public bool resetLocalPosition = true, resetLocalRotation = true;

    public void AddAssetToMultiplayer(string assetPath, GameObject obj)
    {
        // DefaultPool exposes ResourceCache directly. Any other pool type is searched by
        // reflection for a public field with that name, and the field is expected to hold a
        // Dictionary<string, GameObject>.
        if (PhotonNetwork.prefabPool is DefaultPool pool)
        {
            pool.ResourceCache[assetPath] = obj;
            return;
        }

        // PreReflectionCall always returns false, so the reflection path always runs for
        // non-default pools.
        if (PreReflectionCall()) return;

        try
        {
            var resources = PhotonNetwork.prefabPool.GetType().GetField("ResourceCache");
            if (resources == null)
            {
                DLAsset.Logger.LogError($"the photon prefab pool is of an unknown type, and reflection failed");
                return;
            }

            var dict = (Dictionary<string, GameObject>?)resources.GetValue(PhotonNetwork.prefabPool);
            dict![assetPath] = obj;
            DLAsset.Logger.LogDebug("Reflection wins again");
        }
        catch (Exception e)
        {
            DLAsset.Logger.LogError($"the photon prefab pool is of an unknown type, and reflection failed");
            DLAsset.Logger.LogError(e);
        }
    }

    public bool PreReflectionCall()
    {
        return false;
    }

    public override GameObject InitAsset()
    {
        var paths = assetPaths.Split('\n');

        if (!GameAssetReference<GameObject>.TryFind(paths, out var asset, out var assetPath))
            return null;
        if (TryGetComponent<AssetOverride>(out var override_))
        {
            asset = override_.GetOverridenPrefab(asset);
            // The key has to be the same on every client. Each client builds it the same way from
            // the shared uuid, for example "DlAssetPrefabOverrideStore/chair01".
            assetPath = "DlAssetPrefabOverrideStore/" + override_.overrideUuid;
        }
        if (!asset)
            return null;

        AddAssetToMultiplayer(assetPath, asset);
        try
        {
            // Other clients receive the master's instance, so the registered asset is their result.
            if (!PhotonNetwork.IsMasterClient)
                return asset;
        }
        catch (Exception)
        {
            DLAsset.Logger.LogWarning($"Object on {transform.GetPath()} couldn't instantiate because the photonnetwork checks threw an error.");
            return null;
        }
        
        var position = transform.position;
        // Example: with the hook at (10,0,0) and the asset root's localPosition at (0,1,0),
        // turning off the reset spawns the object at (10,1,0). The offset turns and scales with the
        // hook, as a child's would. Rotation is composed the same way, with the asset's local
        // rotation applied after the hook's rotation.
        if (!resetLocalPosition)
        {
            var offset = asset.transform.localPosition;
            var scale = transform.lossyScale;
            position += transform.rotation * new Vector3(offset.x * scale.x, offset.y * scale.y, offset.z * scale.z);
        }

        var rotation = transform.rotation;
        if (!resetLocalRotation)
            rotation *= asset.transform.localRotation;
        
        return PhotonNetwork.Instantiate(assetPath, position, rotation);
    }
}
