/// <summary>
/// The int value is part of the PlayerPrefs key "type_&lt;n&gt;_last_item".
/// </summary>
public enum InventoryItemType
{
    Character = 0
}

/// <summary>
/// The name is the store's item id of that currency.
/// </summary>
public enum CurrencyType
{
    currency
}
