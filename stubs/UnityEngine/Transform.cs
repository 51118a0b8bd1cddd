/*
 * Stand-in for Unity's UnityEngine.Transform: stored local position, rotation and scale, world
 * values computed through the parents, the parent and children, and Find by a '/'-separated path.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    internal readonly List<Transform> children = new();

    internal Transform() { }

    public Transform parent { get; private set; }
    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
        set => localPosition = parent == null ? value : Vector3.Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    /// <summary>
    /// The stub does not check for a parent that is this transform or one of its descendants, so it
    /// makes a loop that position recurses through without end; Unity refuses such a parent.
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        var (worldPosition, worldRotation, worldScale) = (position, rotation, lossyScale);
        this.parent?.children.Remove(this);
        this.parent = parent;
        parent?.children.Add(this);
        if (!worldPositionStays)
            return;
        position = worldPosition;
        rotation = worldRotation;
        localScale = parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
    }

    public Transform Find(string path)
    {
        var found = this;
        foreach (var childName in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            if ((found = found.children.Find(child => child.name == childName)) == null)
                return null;
        return found;
    }
}
