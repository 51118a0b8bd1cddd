/*
 * Stand-in for the Unity Editor's selection, clipboard, Project window and alert dialog. The host
 * sets the selections; the dialog is printed.
 */
using System;
using UnityEngine;

namespace UnityEditor;

public static class Selection
{
    public static Transform activeTransform { get; set; }
}

public static class Clipboard
{
    public static string stringValue { get; set; } = "";
}

public static class ProjectBrowser
{
    public static string selectedPath = "";

    public static string GetSelectedPath() => selectedPath;
}

public enum DialogIconType { Error }

public static class EditorDialog
{
    public static void DisplayAlertDialog(string title, string message, string ok, DialogIconType iconType) =>
        Console.WriteLine($"[Dialog:{iconType}] {title}: {message} [{ok}]");
}
