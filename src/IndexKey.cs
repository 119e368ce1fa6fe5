/*
 * A serializable pair of an int index and a string key, set in the inspector or through the
 * setters.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

[Serializable]
public class IndexKey
{
    [SerializeField]
    int index;
    [SerializeField]
    string key;
    public void SetIndex(int index)
    {
        this.index = index;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetKey(string key)
    {
        this.key = key;
    }

    /// <summary>
    /// Joins the parts with an underscore: prefix "a" and key "b" give "a_b".
    /// </summary>
    public void SetKey(string prefix, string key)
    {
        this.key = prefix + "_" + key;
    }

    public string GetKey()
    {
        return key;
    }
}
