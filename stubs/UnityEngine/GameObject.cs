/*
 * Stand-in for Unity's UnityEngine.GameObject: an active flag, a tag, a list of components that
 * starts with its Transform, and the component lookups the project calls. Components wake when
 * they are added to, or their object first becomes, active in the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool active = true;
    /// <summary>
    /// Takes any string, where Unity throws on a tag not defined in the project.
    /// </summary>
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        transform = Attach(new Transform());
    }

    public Transform transform { get; }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        active = value;
        // Only Awake runs here, and only on activation; Unity also sends OnEnable, and OnDisable
        // on deactivation.
        Wake();
    }

    public bool CompareTag(TagHandle handle) => tag == handle.name;

    public T AddComponent<T>() where T : Component
    {
        var component = Attach((T)Activator.CreateInstance(typeof(T)));
        if (activeInHierarchy)
            component.Wake();
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public bool TryGetComponent<T>(out T component)
    {
        component = GetComponent<T>();
        return component != null;
    }

    public T[] GetComponentsInChildren<T>()
    {
        var found = new List<T>();
        Collect(found);
        return found.ToArray();
    }

    internal T Attach<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    internal void Wake()
    {
        if (!activeInHierarchy)
            return;
        foreach (var component in components.ToArray())
            component.Wake();
        foreach (var child in transform.children.ToArray())
            child.gameObject.Wake();
    }

    internal override void MarkDestroyed()
    {
        base.MarkDestroyed();
        foreach (var component in components)
            component.MarkDestroyed();
        foreach (var child in transform.children)
            child.gameObject.MarkDestroyed();
    }

    private void Collect<T>(List<T> found)
    {
        if (!activeInHierarchy)
            return;
        found.AddRange(components.OfType<T>());
        foreach (var child in transform.children)
            child.gameObject.Collect(found);
    }
}
