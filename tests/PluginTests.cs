/*
 * The plug-in loads as BepInEx loads it, and a second copy leaves the first as the instance.
 */
using UnityEngine;
using Xunit;

namespace DLAsset.Tests;

public class PluginTests
{
    [Fact]
    public void Loads_once_and_a_second_copy_destroys_itself()
    {
        if (DLAsset.Instance)
            Object.Destroy(DLAsset.Instance);

        DLAsset first = null;
        var output = Host.Capture(() => first = new GameObject("BepInEx_Manager").AddComponent<DLAsset>());
        Assert.Contains("[Info:DLAsset] DLAsset v1.0.0 has loaded", output);
        Assert.Same(first, DLAsset.Instance);

        var copy = new GameObject("BepInEx_Manager");
        copy.AddComponent<DLAsset>();
        Assert.Null(copy.GetComponent<DLAsset>());
        Assert.Same(first, DLAsset.Instance);
    }
}
