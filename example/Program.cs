/*
 * The start: does the hosts' part and no more. As BepInEx it loads the plug-in; as the game it
 * registers a chair prefab in Resources and makes this client Photon's master; as the game loading
 * a mod it instantiates a mod prefab whose hooks wake; as the Unity Editor it runs the three menu
 * commands in a fresh project folder. It prints what happened.
 */
using System;
using System.IO;
using DLAsset.Hooks;
using DLAsset.Overrides;
using Photon.Pun;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using Object = UnityEngine.Object;

Console.WriteLine("== BepInEx loads the plug-in");
// The root object is active, so AddComponent runs the plug-in's Awake at once.
new GameObject("BepInEx_Manager").AddComponent<DLAsset.DLAsset>();

Console.WriteLine("== The game registers Props/Chair in Resources and is the master client");
// Seat sits 0.5 up, and Leg, 0.5 below Seat, ends at world (0, 0, 0).
var chair = Build("Chair", null, Vector3.zero);
chair.AddComponent<Sittable>();
var seat = Build("Seat", chair.transform, new(0, 0.5f, 0));
Build("Leg", seat.transform, new(0, -0.5f, 0));
Build("Back", chair.transform, new(0, 1, -0.5f));
// Resources.Load gives back this same object, so Print(chair) later shows any change to the game's
// prefab.
Resources.Register("Props/Chair", chair);
PhotonNetwork.IsMasterClient = true;

Console.WriteLine("== The game loads a mod prefab and instantiates it");
var bundle = new GameObject("ModBundle");
// Hooks added under this inactive parent stay asleep, since AddComponent only wakes components
// active in the hierarchy.
bundle.SetActive(false);
var mod = Build("ChairMod", bundle.transform, Vector3.zero);
var staticHook = Build("StaticHook", mod.transform, new(2, 0, 0)).AddComponent<StaticAssetHook>();
// One path per line; nothing is registered at Props/Missing, so loading it gives null.
staticHook.assetPaths = "Props/Missing\nProps/Chair";
staticHook.errorObject = Build("Error", staticHook.transform, Vector3.zero);
var assetOverride = staticHook.gameObject.AddComponent<AssetOverride>();
assetOverride.overrideUuid = "red-chair";
assetOverride.overrideObject = Build("Overrides", staticHook.transform, Vector3.zero);
assetOverride.overrideObject.AddComponent<DeleteComponentOverride>().script = nameof(Sittable);
var seatOverride = Build("Seat", assetOverride.overrideObject.transform, new(0, 0.8f, 0)).AddComponent<TransformOverride>();
seatOverride.overridePositionY = seatOverride.localPosition = true;
Build("Back", assetOverride.overrideObject.transform, Vector3.zero).AddComponent<DeleteOverride>();
var photonHook = Build("PhotonHook", mod.transform, new(-2, 0, 0)).AddComponent<PhotonAssetHook>();
// Resolves to the chair's Seat: the text after '?' trims to "Chair/Seat", "Chair" matches the
// root's name and Find("Seat") picks the child.
photonHook.assetPaths = "Props/Chair?/Chair/Seat";

// The copy has no parent, so it is active in the hierarchy; references inside it point at the
// copies before its hooks wake.
var loaded = Object.Instantiate(mod, Vector3.zero, Quaternion.identity);
Print(loaded);
Console.WriteLine($"StaticHook's errorObject active: {loaded.transform.Find("StaticHook/Error").gameObject.activeSelf}");
Console.WriteLine($"Photon's prefab pool holds: {string.Join(", ", ((DefaultPool)PhotonNetwork.prefabPool).ResourceCache.Keys)}");
Console.WriteLine("The game's own chair:");
Print(chair);

Console.WriteLine("== The Unity Editor, in a fresh project folder");
// The editor stubs resolve paths from the working directory, so each run starts an empty project.
Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("DLAssetProject").FullName);
Directory.CreateDirectory("Assets/Mods");
// One line per object, path then tag; Gizmo is tagged EditorOnly and has a child Label.
File.WriteAllText("Assets/Mods/Chair.prefab", "Chair\tUntagged\nChair/Seat\tUntagged\nChair/Gizmo\tEditorOnly\nChair/Gizmo/Label\tUntagged\n");
File.WriteAllText("Assets/Mods/Chair.prefab.meta", "fileFormatVersion: 2\nAssetImporter:\n  assetBundleName: chairs\n");
var stage = PrefabStageUtility.OpenPrefab("Assets/Mods/Chair.prefab");
Selection.activeTransform = stage.prefabContentsRoot.transform.Find("Seat");
DLAsset.Editor.CopyAssetPath();
Console.WriteLine($"Clipboard: {Clipboard.stringValue}");
DLAsset.Editor.BuildAllAssetBundles();
Console.WriteLine($"Assets/AssetBundles/chairs:\n{File.ReadAllText("Assets/AssetBundles/chairs")}");
Console.WriteLine($"Assets/Mods/Chair.prefab after the build:\n{File.ReadAllText("Assets/Mods/Chair.prefab")}");
// Removed so the check after BuildFile shows whether that command wrote the bundle again.
File.Delete("Assets/AssetBundles/chairs");
ProjectBrowser.selectedPath = "Assets/Mods/Chair.prefab";
DLAsset.Editor.BuildFile();
Console.WriteLine($"Build Selected AssetBundle rebuilt chairs: {File.Exists("Assets/AssetBundles/chairs")}");

// Parenting with worldPositionStays false keeps local values, so localPosition is relative to the
// parent; a null parent leaves a root.
static GameObject Build(string name, Transform parent, Vector3 localPosition)
{
    var obj = new GameObject(name);
    if (parent)
        obj.transform.SetParent(parent, false);
    obj.transform.localPosition = localPosition;
    return obj;
}

static void Print(GameObject root)
{
    // Objects inactive in the hierarchy are skipped; each position shown is the world value
    // computed through the parents.
    foreach (var transform in root.GetComponentsInChildren<Transform>())
        Console.WriteLine($"  {transform.GetPath()} at {transform.position}, components: {string.Join(", ", Array.ConvertAll(transform.gameObject.GetComponents<Component>(), c => c.GetType().Name))}");
}

/// <summary>
/// An empty marker; its type name goes to DeleteComponentOverride.script, and Print shows where it
/// remains.
/// </summary>
class Sittable : MonoBehaviour { }
