namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// What kind of quality this is; for equipment, the kind of slot it fits.
    /// </summary>
    public enum Category
    {
        Unspecified,
        BasicAbility,
        Curiosity,
        Goods,
        Quest,
        MajorLateral,
        MinorLateral,
        Hidden,
        Weapon,
        SmallWeapon,
        LargeWeapon,
        Plating,
        Auxiliary,
        Bridge,
        Scout,
        Facet
    }
}
