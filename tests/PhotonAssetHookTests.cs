/*
 * PhotonAssetHook registers the found asset in Photon's prefab pool on every client and spawns it
 * at the hook on the master client. The non-default pool types are the game's, so they live here.
 */
using System.Collections.Generic;
using DLAsset.Hooks;
using DLAsset.Overrides;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace DLAsset.Tests;

/// <summary>
/// Tests PhotonAssetHook with Photon's prefab pool and master-client flag set by hand before each
/// hook wakes. The hook puts the found asset, or its override copy, into the pool's ResourceCache,
/// and on the master client it spawns the asset through the pool's Instantiate. GamePool keeps a
/// cache of its own and records what it spawns. DefaultPool is Photon's pool, and BarePool has no
/// cache at all.
/// </summary>
public class PhotonAssetHookTests
{
    public PhotonAssetHookTests() => Host.LoadPlugin();

    public class GamePool : IPunPrefabPool
    {
        /// <summary>
        /// BarePool lacks this field and makes the hook log that reflection failed, so the name
        /// ResourceCache is what the hook looks up on pool types it doesn't know.
        /// </summary>
        public Dictionary<string, GameObject> ResourceCache = new();
        public readonly List<GameObject> spawned = new();

        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            // Keeps every clone so a test can check exactly one spawned; an unregistered prefabId
            // throws from the dictionary lookup.
            spawned.Add(Object.Instantiate(ResourceCache[prefabId], position, rotation));
            return spawned[^1];
        }
    }

    public class BarePool : IPunPrefabPool
    {
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation) => null;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Master_client_spawns_the_registered_asset_at_the_hook(bool reset)
    {
        var chair = Host.Chair("Photon/Chair");
        var seat = chair.transform.Find("Seat");
        // Tilting the seat 30° about Z makes its pose differ from the hook's, so keeping or
        // resetting the local pose shows in the result.
        seat.localRotation = Quaternion.Euler(new(0, 0, 30));
        var pool = new GamePool();
        PhotonNetwork.prefabPool = pool;
        PhotonNetwork.IsMasterClient = true;
        var hook = Host.Hook<PhotonAssetHook>("Photon/Chair?/Chair/Seat");
        hook.resetLocalPosition = hook.resetLocalRotation = reset;
        hook.transform.localPosition = new(10, 0, 0);
        hook.transform.localRotation = Quaternion.Euler(new(0, 90, 0));
        hook.gameObject.SetActive(true);

        // The key is the full reference path the hook was given, and the cached object is the seat
        // itself, not a copy.
        Assert.Same(seat.gameObject, pool.ResourceCache["Photon/Chair?/Chair/Seat"]);
        var spawned = Assert.Single(pool.spawned).transform;
        Assert.Equal("Seat(Clone)", spawned.name);
        // Reset puts the clone exactly at the hook, (10,0,0) turned (0,90,0). Otherwise the seat's
        // own 0.5 rise and 30° tilt are kept on top of the hook's pose.
        Host.Near(reset ? new(10, 0, 0) : new(10, 0.5f, 0), spawned.position);
        Host.Near(reset ? new(0, 90, 0) : new(0, 90, 30), spawned.rotation.eulerAngles);
        Assert.False(hook.errorObject.activeSelf);
    }

    [Fact]
    public void Other_clients_register_the_override_copy_but_spawn_nothing()
    {
        var chair = Host.Chair("Photon/Chair");
        var pool = new DefaultPool();
        PhotonNetwork.prefabPool = pool;
        // Not the master client, so nothing spawns; registration still happens in DefaultPool's
        // ResourceCache.
        PhotonNetwork.IsMasterClient = false;
        var hook = Host.Hook<PhotonAssetHook>("Photon/Chair");
        var assetOverride = hook.gameObject.AddComponent<AssetOverride>();
        assetOverride.overrideUuid = "photon-other-client";
        assetOverride.overrideObject = Host.Make("Overrides", hook.transform);
        hook.gameObject.SetActive(true);

        // With an override, the key is the store's name plus the uuid, and the value is the stored
        // copy rather than the original chair.
        var registered = pool.ResourceCache["DlAssetPrefabOverrideStore/" + assetOverride.overrideUuid];
        Assert.Same(AssetOverride.GetPrefabStore().transform.Find(assetOverride.overrideUuid).gameObject, registered);
        Assert.NotSame(chair, registered);
        Assert.False(hook.errorObject.activeSelf);
    }

    [Fact]
    public void A_pool_without_a_resource_cache_logs_that_reflection_failed()
    {
        Host.Chair("Photon/Chair");
        PhotonNetwork.prefabPool = new BarePool();
        PhotonNetwork.IsMasterClient = false;
        var hook = Host.Hook<PhotonAssetHook>("Photon/Chair");

        var output = Host.Capture(() => hook.gameObject.SetActive(true));
        Assert.Contains("the photon prefab pool is of an unknown type, and reflection failed", output);
    }
}
