/*
 * Stand-in for Unity's UnityEngine.Component and MonoBehaviour: a component belongs to one
 * GameObject, and Unity's Awake message is found by reflection and called once, with an exception
 * from it logged instead of thrown.
 */
using System;
using System.Reflection;

namespace UnityEngine;

public class Component : Object
{
    private bool awoken;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

    internal void Wake()
    {
        if (awoken || destroyed)
            return;
        awoken = true;
        const BindingFlags methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var type = GetType(); type != typeof(Component); type = type.BaseType)
        {
            var awake = type.GetMethod("Awake", methods, null, Type.EmptyTypes, null);
            if (awake == null)
                continue;
            try
            {
                awake.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return;
        }
    }
}

public class MonoBehaviour : Component { }
