/*
 * Stand-in for Unity's UnityEngine.Object: a name, a bool that is false for null or destroyed
 * objects, Instantiate as a deep copy of a GameObject hierarchy (references inside it point at
 * their copies, then the copies wake), and Destroy, which acts at once since there are no frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public enum HideFlags { None, HideAndDontSave }

public class Object
{
    public virtual string name { get; set; } = "";
    public HideFlags hideFlags;
    internal bool destroyed;

    /// <summary>
    /// Only this conversion treats destroyed objects as null; == is not overloaded here, while
    /// Unity's == also counts a destroyed object as null.
    /// </summary>
    public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var copy = Copy(original);
        copy.transform.SetParent(parent, false);
        copy.Wake();
        return copy;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Copy(original);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.Wake();
        return copy;
    }

    public static void Destroy(Object obj) => DestroyImmediate(obj);

    public static void DestroyImmediate(Object obj)
    {
        if (obj is Component component)
            component.gameObject.components.Remove(component);
        if (obj is GameObject gameObject)
            gameObject.transform.SetParent(null, false);
        obj.MarkDestroyed();
    }

    /// <summary>
    /// Empty here; Unity moves the object into its DontDestroyOnLoad scene.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }

    internal virtual void MarkDestroyed() => destroyed = true;

    private static GameObject Copy(GameObject original)
    {
        if (!original)
            throw new ArgumentException("The Object you want to instantiate is null.");

        var copies = new Dictionary<Object, Object>();
        var copy = CopyTree(original, copies);
        copy.name = original.name + "(Clone)";
        foreach (var pair in copies)
            if (pair.Key is Component component && !(component is Transform))
                CopyFields(component, (Component)pair.Value, copies);
        return copy;
    }

    private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        copy.transform.localScale = original.transform.localScale;
        copies[original] = copy;
        copies[original.transform] = copy.transform;

        foreach (var component in original.components)
            if (!(component is Transform))
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
        foreach (var child in original.transform.children)
            CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
        return copy;
    }

    /// <summary>
    /// Every instance field is copied, private unserialized ones included, where Unity's
    /// Instantiate copies only serialized fields.
    /// </summary>
    private static void CopyFields(Component original, Component copy, Dictionary<Object, Object> copies)
    {
        const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var type = original.GetType(); type != typeof(Component); type = type.BaseType)
            foreach (var field in type.GetFields(fields))
            {
                var value = field.GetValue(original);
                if (value is Object obj && copies.TryGetValue(obj, out var inCopy))
                    value = inCopy;
                field.SetValue(copy, value);
            }
    }
}
