/*
 * The Editor's menu commands in a fresh project folder: Get Asset Path, Build All Assetbundles and
 * Build Selected AssetBundle.
 */
using System.IO;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using Xunit;

namespace DLAsset.Tests;

public class EditorTests
{
    /// <summary>
    /// Gizmo, tagged EditorOnly, and its child Label are what the chairs bundle must leave out; the
    /// file itself must read back unchanged.
    /// </summary>
    private const string ChairPrefab = "Chair\tUntagged\nChair/Seat\tUntagged\nChair/Gizmo\tEditorOnly\nChair/Gizmo/Label\tUntagged\n";

    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own temporary folder as the
    /// working directory the editor stubs use as project root.
    /// </summary>
    public EditorTests()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("DLAssetTests").FullName);
        Directory.CreateDirectory("Assets/Mods");
        Asset("Assets/Mods/Chair.prefab", ChairPrefab, "chairs");
        Asset("Assets/Mods/Table.prefab", "Table\tUntagged\n", "tables");
    }

    private static void Asset(string path, string contents, string bundle)
    {
        // With null contents only the .meta is written, giving a bundle entry whose asset file
        // does not exist.
        if (contents != null)
            File.WriteAllText(path, contents);
        File.WriteAllText(path + ".meta", $"fileFormatVersion: 2\nAssetImporter:\n  assetBundleName: {bundle}\n");
    }

    [Fact]
    public void Get_asset_path_copies_the_selection_in_the_open_prefab()
    {
        var stage = PrefabStageUtility.OpenPrefab("Assets/Mods/Chair.prefab");
        Selection.activeTransform = stage.prefabContentsRoot.transform.Find("Seat");
        Editor.CopyAssetPath();
        // The path drops .prefab, then after '?' gives the selection's path from the root,
        // "/Chair/Seat".
        Assert.Equal("Assets/Mods/Chair?/Chair/Seat", Clipboard.stringValue);

        // The stage is marked destroyed and tests false as an Object, though GetCurrentPrefabStage
        // still returns it.
        Object.DestroyImmediate(stage);
        Clipboard.stringValue = "kept";
        Assert.Contains("[Warning] AssetPath can only be found in open prefabs.", Host.Capture(Editor.CopyAssetPath));
        Assert.Equal("kept", Clipboard.stringValue);
    }

    [Fact]
    public void Build_all_strips_editor_only_objects_in_the_bundles_and_restores_the_prefabs()
    {
        Editor.BuildAllAssetBundles();

        // The bundle holds the asset path, then the prefab text without the Gizmo and Label lines.
        Assert.Equal("Assets/Mods/Chair.prefab\nChair\tUntagged\nChair/Seat\tUntagged\n", File.ReadAllText("Assets/AssetBundles/chairs"));
        Assert.Equal("Assets/Mods/Table.prefab\nTable\tUntagged\n", File.ReadAllText("Assets/AssetBundles/tables"));
        Assert.Equal(ChairPrefab, File.ReadAllText("Assets/Mods/Chair.prefab"));
        Assert.Equal(ChairPrefab, File.ReadAllText("Assets/BackupPrefabs/Assets/Mods/Chair.prefab"));
    }

    [Fact]
    public void A_failed_build_shows_the_alert_and_still_restores_the_prefabs()
    {
        // Building chairs now reads a file that does not exist, so BuildAssetBundles throws.
        Asset("Assets/Mods/Gone.png", null, "chairs");

        var output = Host.Capture(Editor.BuildAllAssetBundles);
        Assert.Contains("[Dialog:Error] A fatal exception approaches", output);
        Assert.Contains("Assetbundle build failed", output);
        Assert.Equal(ChairPrefab, File.ReadAllText("Assets/Mods/Chair.prefab"));
    }

    [Fact]
    public void Build_selected_builds_only_the_bundle_of_the_selected_asset()
    {
        ProjectBrowser.selectedPath = "Assets/Mods/Table.prefab";
        Editor.BuildFile();
        Assert.True(File.Exists("Assets/AssetBundles/tables"));
        Assert.False(File.Exists("Assets/AssetBundles/chairs"));

        // No .meta names this prefab, so no bundle contains it.
        File.WriteAllText("Assets/Mods/Loose.prefab", "Loose\tUntagged\n");
        ProjectBrowser.selectedPath = "Assets/Mods/Loose.prefab";
        // Removed so the empty-folder check shows that the second BuildFile built nothing.
        File.Delete("Assets/AssetBundles/tables");
        Assert.Contains("Asset isn't part of an asset bundle", Host.Capture(Editor.BuildFile));
        Assert.Empty(Directory.GetFiles("Assets/AssetBundles"));
    }
}
