/*
 * Registers the mod as a BepInEx plugin and keeps one static instance whose logger the rest of the
 * mod writes through.
 */
using BepInEx;
using BepInEx.Logging;
using DLAsset;
using UnityEngine;

namespace DLAsset;

public static class MyPluginInfo
{
    public const string PLUGIN_GUID = "DLAsset";
    public const string PLUGIN_NAME = "DLAsset";
    public const string PLUGIN_VERSION = "1.0.0";
}

[BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
public class DLAsset : BaseUnityPlugin
{
    internal static DLAsset Instance { get; private set; } = null!;
    internal new static ManualLogSource Logger => Instance._logger;
    private ManualLogSource _logger => base.Logger;

    private void Awake()
    {
        // A second copy of the plugin destroys itself here, so Instance and Logger keep pointing
        // at the first one.
        if (Instance)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        Logger.LogInfo($"{MyPluginInfo.PLUGIN_NAME} v{MyPluginInfo.PLUGIN_VERSION} has loaded");
    }
}
