/*
 * Adds editor menu commands that copy asset paths and build asset bundles. One command copies an
 * "asset?hierarchy" reference for the selected object in the open prefab to the clipboard. The
 * build commands back up every prefab in the chosen bundles, remove EditorOnly-tagged objects from
 * the prefab files, build, and then restore the backups in finally whether or not the build
 * failed. GetBundleTag maps the selected project asset to the bundle that contains it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DLAsset.Overrides;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;


namespace DLAsset
{
    public class Editor
    {
        [MenuItem("GameObject/Get Asset Path")]
        public static void CopyAssetPath()
        {
            var focused = PrefabStageUtility.GetCurrentPrefabStage();
            if (!focused)
            {
                Debug.LogWarning($"AssetPath can only be found in open prefabs.");
                return;
            }

            var assetPath = focused.assetPath;
            // ".prefab" is 7 characters long. For example, "Assets/Mods/Chair.prefab" becomes
            // "Assets/Mods/Chair", and with a selected Seat the copied text is
            // "Assets/Mods/Chair?/Chair/Seat", because GetPath starts with a slash.
            if (assetPath.EndsWith(".prefab"))
                assetPath = assetPath[..^7];

            var path = $"{assetPath}?{Selection.activeTransform.GetPath()}";
            Clipboard.stringValue = path;
            Debug.Log($"Copied {path}");
        }

        [MenuItem("File/Build All Assetbundles")]
        public static void BuildAllAssetBundles() => BuildAssetBundles(AssetDatabase.GetAllAssetBundleNames());

        [MenuItem("Assets/Build Selected AssetBundle")]
        public static void BuildFile()
        {
            var bundleTag = GetBundleTag(ProjectBrowser.GetSelectedPath());
            if (bundleTag == null)
            {
                Debug.LogWarning($"Asset isn't part of an asset bundle");
                return;
            }

            BuildAssetBundles(new[] { bundleTag });
        }

        public static void BuildAssetBundles(string[] bundleTags)
        {
            string backupPath = "Assets/BackupPrefabs";
            if (!Directory.Exists(backupPath))
                Directory.CreateDirectory(backupPath);
            string bundlePath = "Assets/AssetBundles";
            if (!Directory.Exists(bundlePath))
                Directory.CreateDirectory(bundlePath);

            // The list is declared outside the try so that finally can restore every prefab
            // already backed up, even when an exception stops the loop partway through.
            List<string> prefabs = new();
            try
            {
                List<AssetBundleBuild> builds = new(bundleTags.Length);
                foreach (var bundleTag in bundleTags)
                {
                    var assetPaths = AssetDatabase.GetAssetPathsFromAssetBundle(bundleTag);

                    foreach (var assetPath in assetPaths)
                        if (assetPath.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
                        {
                            // The backup mirrors the asset's own path under the backup folder, for
                            // example "Assets/BackupPrefabs/Assets/Mods/Chair.prefab". This keeps
                            // same-named prefabs in different folders from overwriting each other.
                            var targetBackupPath = Path.Join(backupPath, assetPath);
                            Directory.GetParent(targetBackupPath)?.Create();

                            File.Copy(assetPath, targetBackupPath, true);
                            prefabs.Add(assetPath);
                        }

                    // Every asset path in the bundle is built, not only the prefabs. Only prefabs
                    // are stripped.
                    builds.Add(new AssetBundleBuild { assetBundleName = bundleTag, assetNames = assetPaths });
                }

                // Stripping starts only after all backups exist, and the refresh makes the asset
                // database pick up the edited files before the build reads them.
                foreach (var prefab in prefabs)
                    DeleteEditorOnlyInPrefab(prefab);
                AssetDatabase.Refresh();

                BuildPipeline.BuildAssetBundles(bundlePath, builds.ToArray(), BuildAssetBundleOptions.None,
                    EditorUserBuildSettings.activeBuildTarget);
            }
            catch (Exception e)
            {
                EditorDialog.DisplayAlertDialog("A fatal exception approaches",
                    $"A fatal exception occured while building assetbundle(s), prefabs should roll back but if they cant be they've been backed up to {backupPath} for you.",
                    "heck", DialogIconType.Error);
                Debug.LogError($"Assetbundle build failed.\n{e}");
            }
            finally
            {
                // Runs after both success and failure, copying the unstripped prefabs back over
                // the stripped ones on disk.
                foreach (var prefab in prefabs)
                    File.Copy(Path.Join(backupPath, prefab), prefab, true);
                AssetDatabase.Refresh();
            }
        }

        public static void DeleteEditorOnlyInPrefab(string assetPath)
        {
            var prefabContents = PrefabUtility.LoadPrefabContents(assetPath);
            TagHandle tag = TagHandle.GetExistingTag("EditorOnly");

            // The Transform array is collected before anything is destroyed. DestroyImmediate also
            // removes children, so a child of an already destroyed tagged object shows up as
            // destroyed, and the Unity null check skips it.
            foreach (var cmp in prefabContents.GetComponentsInChildren<Transform>())
                if (cmp && cmp.gameObject.CompareTag(tag))
                    UnityEngine.Object.DestroyImmediate(cmp.gameObject);

            // Saving writes the stripped hierarchy back to the same path. Unloading then releases
            // the contents loaded for editing.
            PrefabUtility.SaveAsPrefabAsset(prefabContents, assetPath);
            PrefabUtility.UnloadPrefabContents(prefabContents);
        }

        public static string? GetBundleTag(string assetPath)
        {
            // Linear search over every bundle that returns the first one listing the exact path,
            // or null when no bundle holds it.
            var bundleNames = AssetDatabase.GetAllAssetBundleNames();
            foreach (var bundleTag in bundleNames)
            {
                var paths = AssetDatabase.GetAssetPathsFromAssetBundle(bundleTag);

                foreach (var otherAssetPath in paths)
                    if (otherAssetPath == assetPath)
                        return bundleTag;
            }

            return null;
        }
    }
}
