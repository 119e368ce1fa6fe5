/*
 * A scene component that keeps serialized item groups keyed by type and serves them through static
 * lookups. The first instance to wake becomes the shared instance, so static calls need it to have
 * woken first. Random picks skip items that Inventory reports as bought, and the last-used item id
 * for each type is kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class InventoryStore : MonoBehaviour
{
    [SerializeField]
    private InventoryItems[] items;
    private static InventoryStore self;
    private static List<InventoryItem> unPurchasedItems = new List<InventoryItem>();
    private string lastUsedItemId;

    private void Awake()
    {
        // Later instances leave the shared instance unchanged.
        if (self == null)
        {
            self = this;
        }
    }

    public static InventoryItem[] GetAllItems(InventoryItemType type)
    {
        for (int i = 0; i < self.items.Length; i++)
        {
            if (self.items[i].type == type)
            {
                // Only the first group whose type matches is used; with no match the result is
                // null.
                return self.items[i].items;
            }
        }

        return null;
    }

    public static InventoryItem GetRandomItem(InventoryItemType type)
    {
        InventoryItem[] allItems = GetAllItems(type);
        // One shared list is cleared and refilled on each call.
        unPurchasedItems.Clear();

        for (int i = 0; i < allItems.Length; i++)
        {
            // HasBought gives false before the store is initialized, so then every item counts as
            // unpurchased.
            if (!Inventory.HasBought(allItems[i].id))
            {
                unPurchasedItems.Add(allItems[i]);
            }
        }

        int length = unPurchasedItems.Count;
        if (length > 0)
        {
            // The integer overload excludes the maximum, so a length of 3 yields index 0, 1 or 2.
            return unPurchasedItems[UnityEngine.Random.Range(0, length)];
        }
        return null;
    }

    public static void SetLastUseItemId(InventoryItemType type, string id)
    {
        PlayerPrefs.SetString(GetKey(type), id);
    }

    public static string GetLastUseItemId(InventoryItemType type)
    {
        return PlayerPrefs.GetString(GetKey(type));
    }

    private static string GetKey(InventoryItemType type)
    {
        // For example, a type whose value is 2 gives "type_2_last_item".
        return "type_" + (int)type + "_last_item";
    }

    public static InventoryItem GetLastUseItem(InventoryItemType type)
    {
        string lastUsedItemId = GetLastUseItemId(type);

        // A type that was never saved reads back as empty from PlayerPrefs and yields null here.
        if (!string.IsNullOrEmpty(lastUsedItemId))
        {
            return GetItem(type, lastUsedItemId);
        }
        return null;
    }

    public static InventoryItem GetItem(InventoryItemType type, string id)
    {
        for (int i = 0; i < self.items.Length; i++)
        {
            if (self.items[i].type == type)
            {
                for (int j = 0; j < self.items[i].items.Length; j++)
                {
                    // Ids must match exactly, and the first match wins.
                    if (self.items[i].items[j].id.Equals(id))
                    {
                        return self.items[i].items[j];
                    }
                }
            }
        }
        return null;
    }
}
