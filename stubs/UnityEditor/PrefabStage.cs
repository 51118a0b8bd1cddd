/*
 * Stand-in for the Unity Editor's prefab mode: opening a prefab loads its contents and makes that
 * stage the current one.
 */
using UnityEngine;

namespace UnityEditor.SceneManagement;

public class PrefabStage : Object
{
    public string assetPath { get; internal set; }
    public GameObject prefabContentsRoot { get; internal set; }
}

public static class PrefabStageUtility
{
    private static PrefabStage _current;

    public static PrefabStage OpenPrefab(string prefabAssetPath) =>
        _current = new() { assetPath = prefabAssetPath, prefabContentsRoot = PrefabUtility.LoadPrefabContents(prefabAssetPath) };

    public static PrefabStage GetCurrentPrefabStage() => _current;
}
