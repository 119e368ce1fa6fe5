/*
 * Serializable group tying one item type to its array of items.
 */
using System;

[Serializable]
public class InventoryItems
{
    public InventoryItemType type;
    public InventoryItem[] items;
}
