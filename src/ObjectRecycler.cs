using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of a base object under a parent. A pooled object is free while it is inactive.
/// The base object itself is never in the pool.
/// </summary>
public class ObjectRecycler<T> where T : RendererObject
{
    private readonly GameObject parent;
    private readonly T baseObject;
    private readonly List<T> objects = new List<T>();

    /// <summary>
    /// Starts with initialCount inactive copies.
    /// </summary>
    public ObjectRecycler(GameObject parent, T baseObject, int initialCount = 0)
    {
        this.parent = parent;
        this.baseObject = baseObject;
        for (int i = 0; i < initialCount; i++)
        {
            CreateObject().SetActive(false);
        }
    }

    public List<T> GetObjectList()
    {
        return objects;
    }

    /// <summary>
    /// Returns the first inactive copy, or a new one when all are in use. The caller activates and
    /// places it.
    /// </summary>
    public T GetFreeObject()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            if (!objects[i].gameObject.activeSelf)
            {
                return objects[i];
            }
        }
        return CreateObject();
    }

    private T CreateObject()
    {
        T copy = Object.Instantiate(baseObject);
        copy.transform.SetParent(parent.transform, false);
        objects.Add(copy);
        return copy;
    }
}
