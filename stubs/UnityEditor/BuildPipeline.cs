/*
 * Stand-in for the Unity Editor's asset database and bundle builder, with the working directory as
 * the Unity project's root. Bundles are named on the "assetBundleName: NAME" line of the .meta
 * file beside each asset; a built bundle holds each asset's path and its file's text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEditor;

public class MenuItem : Attribute
{
    public MenuItem(string itemName) { }
}

public static class AssetDatabase
{
    public static string[] GetAllAssetBundleNames() => BundledAssets().Select(asset => asset.bundle).Distinct().ToArray();

    public static string[] GetAssetPathsFromAssetBundle(string assetBundleName) =>
        BundledAssets().Where(asset => asset.bundle == assetBundleName).Select(asset => asset.path).ToArray();

    public static void Refresh() { }

    private static IEnumerable<(string path, string bundle)> BundledAssets() =>
        from meta in Directory.GetFiles("Assets", "*.meta", SearchOption.AllDirectories).OrderBy(path => path, StringComparer.Ordinal)
        from line in File.ReadAllLines(meta)
        where line.Trim().StartsWith("assetBundleName:")
        let bundle = line.Trim()["assetBundleName:".Length..].Trim()
        where bundle != ""
        select (meta[..^".meta".Length].Replace('\\', '/'), bundle);
}

public struct AssetBundleBuild
{
    public string assetBundleName;
    public string[] assetNames;
}

public enum BuildAssetBundleOptions { None }

public enum BuildTarget { StandaloneWindows64 }

public static class EditorUserBuildSettings
{
    public static BuildTarget activeBuildTarget => BuildTarget.StandaloneWindows64;
}

public static class BuildPipeline
{
    public static void BuildAssetBundles(string outputPath, AssetBundleBuild[] builds, BuildAssetBundleOptions options, BuildTarget targetPlatform)
    {
        foreach (var build in builds)
        {
            var contents = string.Concat(build.assetNames.Select(asset => $"{asset}\n{File.ReadAllText(asset)}"));
            File.WriteAllText(Path.Combine(outputPath, build.assetBundleName), contents);
        }
    }
}
