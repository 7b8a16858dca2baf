/*
 * Returns the declared name of an ItemCategory value, as used in ItemSO's error messages.
 */
using System;

public static class ItemCategoryExtensions
{
    public static string getRawCategoryName(this ItemCategory type)
    {
        return Enum.GetName(typeof(ItemCategory), type);
    }
}
