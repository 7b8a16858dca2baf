// The category of an item; the values are the inventory filter indices (4 is All).
public enum ItemCategory
{
    Trinket,
    Flooring,
    Wallpaper,
    Music
}
