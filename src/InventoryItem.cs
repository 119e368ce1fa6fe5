/*
 * Serializable pairing of an item id with its scene object and sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryItem
{
    public string id;
    public GameObject item;
    public Sprite itemSprite;
}
