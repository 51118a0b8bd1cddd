/*
 * Stand-in for Photon PUN with no game server: one local client whose master state the host sets.
 * PhotonNetwork.Instantiate spawns through the prefab pool, whose DefaultPool caches prefabs by
 * name and falls back to Resources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun;

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
}

public class DefaultPool : IPunPrefabPool
{
    public readonly Dictionary<string, GameObject> ResourceCache = new();

    public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
    {
        if (!ResourceCache.TryGetValue(prefabId, out var prefab))
        {
            prefab = Resources.Load<GameObject>(prefabId);
            if (!prefab)
            {
                Debug.LogError($"DefaultPool has no prefab \"{prefabId}\" in its cache or in Resources.");
                return null;
            }
            ResourceCache[prefabId] = prefab;
        }
        return Object.Instantiate(prefab, position, rotation);
    }
}

public static class PhotonNetwork
{
    public static IPunPrefabPool prefabPool { get; set; } = new DefaultPool();
    public static bool IsMasterClient { get; set; }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        Debug.Log($"PhotonNetwork.Instantiate \"{prefabName}\" at {position}");
        return prefabPool.Instantiate(prefabName, position, rotation);
    }
}
