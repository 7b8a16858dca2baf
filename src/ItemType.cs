// Every item of the catalogue; isDefaultItem spans DefaultLight to DefaultDark.
public enum ItemType
{
    WizardBear,
    DefaultLight,
    DefaultWallpaper,
    DefaultFlooring,
    DefaultMusic,
    DefaultDark
}
