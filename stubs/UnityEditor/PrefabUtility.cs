/*
 * Stand-in for the Unity Editor's prefab editing. A prefab file here is plain text, one line per
 * GameObject, depth first: its path from the root ("Chair/Seat") and its tag, tab-separated.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityEditor;

public static class PrefabUtility
{
    public static GameObject LoadPrefabContents(string assetPath)
    {
        var loaded = new Dictionary<string, Transform>();
        GameObject root = null;
        foreach (var line in File.ReadAllLines(assetPath))
        {
            var fields = line.Split('\t');
            var slash = fields[0].LastIndexOf('/');
            var obj = new GameObject(fields[0][(slash + 1)..]) { tag = fields[1] };
            root ??= obj;
            if (slash >= 0)
                obj.transform.SetParent(loaded[fields[0][..slash]], false);
            loaded[fields[0]] = obj.transform;
        }
        return root;
    }

    public static void SaveAsPrefabAsset(GameObject instanceRoot, string assetPath)
    {
        var lines = new List<string>();
        Write(instanceRoot.transform, instanceRoot.name, lines);
        File.WriteAllLines(assetPath, lines);
    }

    public static void UnloadPrefabContents(GameObject contentsRoot) => Object.DestroyImmediate(contentsRoot);

    private static void Write(Transform transform, string path, List<string> lines)
    {
        lines.Add($"{path}\t{transform.gameObject.tag}");
        foreach (var child in transform.children)
            Write(child, $"{path}/{child.name}", lines);
    }
}
