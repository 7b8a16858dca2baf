/*
 * Provides helpers on ItemType: its declared name, and whether it lies in the default-item range.
 */
using System;

public static class ItemTypeExtensions
{
    public static string getRawItemName(this ItemType type)
    {
        return Enum.GetName(typeof(ItemType), type);
    }

    public static bool isDefaultItem(this ItemType type)
    {
        // Relies on declaration order: every member from DefaultLight through DefaultDark,
        // inclusive, counts as a default item.
        return type >= ItemType.DefaultLight && type <= ItemType.DefaultDark;
    }
}
