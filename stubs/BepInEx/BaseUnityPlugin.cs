/*
 * Stand-in for BepInEx, the plug-in loader: the BepInPlugin attribute and the plug-in base class,
 * whose logger is named after the plug-in's BepInPlugin Name.
 */
using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin : Attribute
{
    public BepInPlugin(string GUID, string Name, string Version) => this.Name = Name;

    public string Name { get; }
}

public class BaseUnityPlugin : MonoBehaviour
{
    protected BaseUnityPlugin() => Logger = new(GetType().GetCustomAttribute<BepInPlugin>().Name);

    protected ManualLogSource Logger { get; }
}
