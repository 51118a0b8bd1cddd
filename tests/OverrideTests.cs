/*
 * AssetOverride builds one modified copy of a game prefab per uuid in its hidden store, and each
 * override changes the matching object of that copy.
 */
using DLAsset.Hooks;
using DLAsset.Overrides;
using UnityEngine;
using Xunit;

namespace DLAsset.Tests;

/// <summary>
/// Checks AssetOverride and the overrides it runs, using chairs built by Host with Seat, Seat/Leg
/// and Back children. GetOverridenPrefab copies the original under the hidden prefab store, named
/// by the uuid. It then applies each override found under overrideObject to the copy's object at
/// the same relative path. A later call with the same uuid gets the stored copy back. The
/// TransformOverride tests trace how the checked axes of the override's own transform land on a
/// target, in local or world space, and the last test covers DeleteComponentOverride names that
/// match nothing.
/// </summary>
public class OverrideTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one and every test
    /// starts with the plug-in loaded.
    /// </summary>
    public OverrideTests() => Host.LoadPlugin();

    /// <summary>
    /// Marker component only: DeleteComponentOverride finds it by type name, which the tests pass
    /// with nameof so a rename keeps them in step.
    /// </summary>
    public class Sittable : MonoBehaviour { }

    /// <summary>
    /// Puts the AssetOverride on its own fresh object; overrideObject may be null so the error path
    /// and the reuse path can both be reached.
    /// </summary>
    private static AssetOverride Override(string uuid, GameObject overrideObject)
    {
        var assetOverride = Host.Make("Hook").AddComponent<AssetOverride>();
        assetOverride.overrideUuid = uuid;
        assetOverride.overrideObject = overrideObject;
        return assetOverride;
    }

    [Fact]
    public void Store_copies_the_prefab_once_per_uuid_with_the_overrides_applied()
    {
        var chair = Host.Chair("Override/Chair");
        chair.AddComponent<Sittable>();
        // The root's DeleteComponentOverride acts on the copy's root, and the child named Seat
        // acts on the copy's Seat, so an override's place in this tree decides which object it
        // changes.
        var overrides = Host.Make("Overrides");
        overrides.AddComponent<DeleteComponentOverride>().script = nameof(Sittable);
        Host.Make("Seat", overrides.transform).AddComponent<DeleteOverride>();

        // The copy sits under the store, which is inactive, is named by the uuid, and has lost
        // Sittable and Seat but kept Back.
        var copy = Override("store-copy", overrides).GetOverridenPrefab(chair);
        var store = AssetOverride.GetPrefabStore();
        Assert.Same(store.transform, copy.transform.parent);
        Assert.False(store.activeSelf);
        Assert.Equal("store-copy", copy.name);
        Assert.Null(copy.GetComponent<Sittable>());
        Assert.Null(copy.transform.Find("Seat"));
        Assert.NotNull(copy.transform.Find("Back"));
        // The original chair still has its component and its whole Seat subtree, so the overrides
        // changed only the copy.
        Assert.NotNull(chair.GetComponent<Sittable>());
        Assert.NotNull(chair.transform.Find("Seat/Leg"));

        // The same uuid returns the stored copy even with a null override object, while a new uuid
        // with null fails below, so the store is checked by uuid before the override object is.
        Assert.Same(copy, Override("store-copy", null).GetOverridenPrefab(chair));
    }

    [Fact]
    public void Store_gives_null_with_an_error_for_a_missing_original_uuid_or_override_object()
    {
        var chair = Host.Chair("Override/Chair");
        var overrides = Host.Make("Overrides");

        // Each missing input gives null plus its own logged message, and an empty uuid counts as
        // not set.
        Assert.Contains("Original object is null", Host.Capture(() => Assert.Null(Override("no-original", overrides).GetOverridenPrefab(null))));
        Assert.Contains("override uuid is not set", Host.Capture(() => Assert.Null(Override("", overrides).GetOverridenPrefab(chair))));
        Assert.Contains("override object is null", Host.Capture(() => Assert.Null(Override("no-overrides", null).GetOverridenPrefab(chair))));
    }

    [Fact]
    public void Overrides_without_a_target_are_skipped_and_the_rest_still_apply()
    {
        Host.Chair("Override/Chair");
        var hook = Host.Hook<StaticAssetHook>("Override/Chair");
        var assetOverride = hook.gameObject.AddComponent<AssetOverride>();
        assetOverride.overrideUuid = "missing-target";
        assetOverride.overrideObject = Host.Make("Overrides", hook.transform);
        var seat = Host.Make("Seat", assetOverride.overrideObject.transform);
        seat.AddComponent<DeleteOverride>();
        // Seat deletes Seat first, so by Leg's turn the path /Seat/Leg no longer resolves, as the
        // logged message shows; Back's delete still goes ahead after that.
        Host.Make("Leg", seat.transform).AddComponent<DeleteOverride>();
        Host.Make("Back", assetOverride.overrideObject.transform).AddComponent<DeleteOverride>();

        var output = Host.Capture(() => hook.gameObject.SetActive(true));
        Assert.Contains("No object at \"/Seat/Leg\"", output);
        // The hook places a clone of the override copy, so the placed child carries the uuid's
        // name rather than the chair's.
        var placed = hook.transform.Find("missing-target(Clone)");
        Assert.Null(placed.Find("Seat"));
        Assert.Null(placed.Find("Back"));
        // A skipped override is not a failure, so the hook's error object stays hidden.
        Assert.False(hook.errorObject.activeSelf);
    }

    [Fact]
    public void Transform_override_copies_the_checked_local_axes()
    {
        var target = Host.Make("Target", null, new(4, 5, 6));
        target.transform.localScale = new(1, 3, 1);
        var transformOverride = Host.Make("Override", null, new(1, 2, 3)).AddComponent<TransformOverride>();
        transformOverride.transform.localScale = new(2, 2, 2);
        // Only position X and Z and scale Y are checked, in local space. Position (4,5,6) takes
        // X=1 and Z=3 from the override's (1,2,3), giving (1,5,3). Scale (1,3,1) takes Y=2, giving
        // (1,2,1).
        transformOverride.overridePositionX = transformOverride.overridePositionZ = transformOverride.localPosition = true;
        transformOverride.overrideScaleY = true;

        Assert.True(transformOverride.ApplyOverride(target));
        Host.Near(new(1, 5, 3), target.transform.localPosition);
        Host.Near(new(1, 2, 1), target.transform.localScale);
    }

    [Fact]
    public void Transform_override_sets_world_position_under_a_moved_parent()
    {
        var parent = Host.Make("Parent", null, new(10, 0, 0));
        var target = Host.Make("Target", parent.transform, new(0, 5, 6));
        var transformOverride = Host.Make("Override", null, new(1, 2, 3)).AddComponent<TransformOverride>();
        // localPosition stays false, so X is matched in world space: world (10,5,6) becomes
        // (1,5,6), which under the parent at X=10 is local X=-9.
        transformOverride.overridePositionX = true;

        transformOverride.ApplyOverride(target);
        Host.Near(new(1, 5, 6), target.transform.position);
        Host.Near(new(-9, 5, 6), target.transform.localPosition);
    }

    [Fact]
    public void Transform_override_mixes_the_checked_rotation_axes()
    {
        var target = Host.Make("Target");
        target.transform.localRotation = Quaternion.Euler(new(30, 0, 0));
        var transformOverride = Host.Make("Override").AddComponent<TransformOverride>();
        transformOverride.transform.localRotation = Quaternion.Euler(new(0, 90, 0));
        // Only the Euler Y is taken, so the target's local (30,0,0) and the override's (0,90,0)
        // give (30,90,0).
        transformOverride.overrideRotationY = transformOverride.localRotation = true;
        transformOverride.ApplyOverride(target);
        Host.Near(new(30, 90, 0), target.transform.localRotation.eulerAngles);

        var parent = Host.Make("Parent");
        parent.transform.localRotation = Quaternion.Euler(new(0, 0, 45));
        var worldTarget = Host.Make("Target", parent.transform);
        // In world space the target inherits the parent's Z of 45, and taking Y=90 from the
        // override gives a world rotation of (0,90,45).
        transformOverride.localRotation = false;
        transformOverride.ApplyOverride(worldTarget);
        Host.Near(new(0, 90, 45), worldTarget.transform.rotation.eulerAngles);
    }

    [Fact]
    public void Transform_override_sets_global_scale_under_a_scaled_parent()
    {
        var parent = Host.Make("Parent");
        parent.transform.localScale = new(2, 2, 2);
        var target = Host.Make("Target", parent.transform);
        target.transform.localScale = new(1, 3, 1);
        var transformOverride = Host.Make("Override").AddComponent<TransformOverride>();
        transformOverride.transform.localScale = new(4, 4, 4);
        // With globalScale, X is matched in lossy scale. Under the parent's 2 the target's world
        // scale is (2,6,2), and X becomes 4. That is local X 4/2=2, so the local scale reads
        // (2,3,1).
        transformOverride.overrideScaleX = transformOverride.globalScale = true;

        transformOverride.ApplyOverride(target);
        Host.Near(new(4, 6, 2), target.transform.lossyScale);
        Host.Near(new(2, 3, 1), target.transform.localScale);
    }

    [Fact]
    public void Delete_component_override_changes_nothing_without_a_known_name()
    {
        var chair = Host.Chair("Override/Chair");
        chair.AddComponent<Sittable>();
        var deleteComponent = Host.Make("Override").AddComponent<DeleteComponentOverride>();

        // An empty name logs a message and returns false. An unknown name also returns false, and
        // in both cases Sittable stays on the chair.
        deleteComponent.script = "";
        Assert.Contains("No script provided", Host.Capture(() => Assert.False(deleteComponent.ApplyOverride(chair))));
        deleteComponent.script = "Cushion";
        Assert.False(deleteComponent.ApplyOverride(chair));
        Assert.NotNull(chair.GetComponent<Sittable>());
    }
}
