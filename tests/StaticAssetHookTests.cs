/*
 * GameAssetReference finds a game asset by "asset?hierarchy" paths, and StaticAssetHook places a
 * copy of it under itself when it wakes.
 */
using DLAsset.Hooks;
using UnityEngine;
using Xunit;

namespace DLAsset.Tests;

/// <summary>
/// Tests how GameAssetReference resolves "asset?hierarchy" candidates in order and how
/// StaticAssetHook places what it finds. Find trims each candidate, returns the first that resolves
/// and reports that cleaned path through its out parameter. A hook whose reference holds several
/// newline-separated lines falls back past a missing one and shows its error object when none
/// resolves.
/// </summary>
public class StaticAssetHookTests
{
    public StaticAssetHookTests() => Host.LoadPlugin();

    [Fact]
    public void Find_takes_the_first_candidate_that_resolves()
    {
        var chair = Host.Chair("Find/Chair");

        // The spaces and the leading and trailing slashes are stripped, so the reported path is
        // Find/Chair?/Chair/Seat/Leg.
        var found = GameAssetReference<GameObject>.Find(new[] { "Find/Missing", " /Find/Chair?/Chair/Seat/Leg/ " }, out var assetPath);
        Assert.Same(chair.transform.Find("Seat/Leg").gameObject, found);
        Assert.Equal("Find/Chair?/Chair/Seat/Leg", assetPath);
        // With no '?', the asset itself is returned, and the out parameter can be left off.
        Assert.Same(chair, GameAssetReference<GameObject>.Find(new[] { "Find/Chair" }));
    }

    [Fact]
    public void Find_gives_default_and_an_empty_path_when_nothing_resolves()
    {
        Host.Chair("Find/Chair");

        GameObject found = null;
        var assetPath = "unset";
        // One candidate per failure: an unknown asset, a missing child, and a hierarchy whose
        // first name, Table, is not the asset's root Chair.
        var output = Host.Capture(() => found = GameAssetReference<GameObject>.Find(
            new[] { "Find/Missing", "Find/Chair?/Chair/Nope", "Find/Chair?/Table/Seat" }, out assetPath));
        Assert.Null(found);
        // On failure the out path is set to empty instead of being left as it was.
        Assert.Equal("", assetPath);
        Assert.Contains("Asset couldn't be sourced", output);
    }

    [Fact]
    public void Hook_places_a_copy_at_itself_or_shows_its_error_object()
    {
        var chair = Host.Chair("Static/Chair");
        chair.transform.localPosition = new(1, 2, 3);
        var hook = Host.Hook<StaticAssetHook>("Static/Missing\nStatic/Chair");
        // The error object is shown first so the test proves that a successful placement hides it
        // again.
        hook.errorObject.SetActive(true);
        hook.gameObject.SetActive(true);

        var placed = hook.transform.Find("Chair(Clone)");
        // The reset flags are left as Host.Hook sets them, so the chair's (1,2,3) offset is
        // dropped and the clone sits at the hook.
        Host.Near(Vector3.zero, placed.localPosition);
        Assert.NotNull(placed.Find("Seat/Leg"));
        Assert.False(hook.errorObject.activeSelf);

        var failing = Host.Hook<StaticAssetHook>("Static/Missing");
        failing.gameObject.SetActive(true);
        Assert.True(failing.errorObject.activeSelf);
        Assert.Null(failing.transform.Find("Chair(Clone)"));
    }

    [Fact]
    public void Hook_keeps_the_local_position_and_rotation_when_not_reset()
    {
        var chair = Host.Chair("Static/Chair");
        chair.transform.localPosition = new(1, 2, 3);
        chair.transform.localRotation = Quaternion.Euler(new(0, 90, 0));
        var hook = Host.Hook<StaticAssetHook>("Static/Chair");
        // With both resets off, the clone keeps the chair's own local (1,2,3) and its 90° turn
        // about Y.
        hook.resetLocalPosition = hook.resetLocalRotation = false;
        hook.gameObject.SetActive(true);

        var placed = hook.transform.Find("Chair(Clone)");
        Host.Near(new(1, 2, 3), placed.localPosition);
        Host.Near(new(0, 90, 0), placed.localRotation.eulerAngles);
    }
}
