/*
 * Stand-in for Unity's console (Debug), its Resources folders (Resources), tags (TagHandle) and
 * the inspector attributes the project puts on its fields. Resources.Register is the stand-in's
 * own member: the host fills it as the game's Resources folders would be.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.WriteLine($"[Log] {message}");
    public static void LogWarning(object message) => Console.WriteLine($"[Warning] {message}");
    public static void LogError(object message) => Console.WriteLine($"[Error] {message}");
}

public static class Resources
{
    private static readonly Dictionary<string, Object> _assets = new();

    public static T Load<T>(string path) where T : Object => _assets.TryGetValue(path, out var asset) ? asset as T : null;
    public static void Register(string path, Object asset) => _assets[path] = asset;
}

public struct TagHandle
{
    internal string name;

    public static TagHandle GetExistingTag(string tagName) => new() { name = tagName };
}

public class TextAreaAttribute : Attribute
{
    public TextAreaAttribute(int minLines, int maxLines) { }
}

public class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip) { }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}
