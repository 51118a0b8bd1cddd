/*
 * Stand-in for BepInEx's log source: writes "[Level:Source] text" to the console.
 */
using System;

namespace BepInEx.Logging;

public class ManualLogSource
{
    private readonly string sourceName;

    public ManualLogSource(string sourceName) => this.sourceName = sourceName;

    public void LogInfo(object data) => Write("Info", data);
    public void LogWarning(object data) => Write("Warning", data);
    public void LogError(object data) => Write("Error", data);
    public void LogDebug(object data) => Write("Debug", data);

    /// <summary>
    /// Prints directly; BepInEx passes entries to its log listeners.
    /// </summary>
    private void Write(string level, object data) => Console.WriteLine($"[{level}:{sourceName}] {data}");
}
