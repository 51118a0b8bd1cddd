/*
 * Test helpers that do the hosts' part: load the plug-in as BepInEx does, build objects (a game
 * chair, a hook that wakes when the test turns it on), capture the console, and compare vectors.
 * Tests share the engine's static state, so they run one at a time.
 */
using System;
using System.IO;
using DLAsset.Hooks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DLAsset.Tests;

public static class Host
{
    public static void LoadPlugin()
    {
        if (!DLAsset.Instance)
            new GameObject("BepInEx_Manager").AddComponent<DLAsset>();
    }

    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var obj = new GameObject(name);
        if (parent)
            obj.transform.SetParent(parent, false);
        obj.transform.localPosition = localPosition;
        return obj;
    }

    // A game prefab "Chair" with Seat (and its Leg) and Back, registered in Resources under path.
    public static GameObject Chair(string path)
    {
        var chair = Make("Chair");
        var seat = Make("Seat", chair.transform, new(0, 0.5f, 0));
        Make("Leg", seat.transform);
        Make("Back", chair.transform);
        Resources.Register(path, chair);
        return chair;
    }

    // A hook on an inactive object, with an inactive errorObject; turning the object on wakes it.
    public static T Hook<T>(string assetPaths) where T : AssetHookBase
    {
        var obj = Make(typeof(T).Name);
        obj.SetActive(false);
        var hook = obj.AddComponent<T>();
        hook.assetPaths = assetPaths;
        hook.errorObject = Make("Error", obj.transform);
        hook.errorObject.SetActive(false);
        return hook;
    }

    public static string Capture(Action action)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        var difference = expected - actual;
        Assert.True(MathF.Abs(difference.x) + MathF.Abs(difference.y) + MathF.Abs(difference.z) < 1e-3f, $"expected {expected}, got {actual}");
    }
}
