/// <summary>
/// Builds new equipment objects from existing ones, copying the base fields and, for weapons, the
/// combat stats.
/// </summary>
public static class ItemCopy
{
    public static ItemEquip CopyBase(ItemEquip item)
    {
        // Price is read from PriceNormal, not Price, so the copy gets the normal price.
        return new ItemEquip()
        {
            Name = item.Name,
            Icon = item.Icon,
            Price = item.PriceNormal,
            Quality = item.Quality,
            EquipSlot = item.EquipSlot
        };
    }

    public static ItemWeapon Copy(ItemWeapon item)
    {
        ItemWeapon itemWeapon = new ItemWeapon()
        {
            Name = item.Name,
            Icon = item.Icon,
            Price = item.PriceNormal,
            Quality = item.Quality,
            EquipSlot = item.EquipSlot
        };
        // These weapon stats are set after the initializer, which copies the same base fields as
        // CopyBase.
        itemWeapon.Damage = item.Damage;
        itemWeapon.CriticalChance = item.CriticalChance;
        itemWeapon.SpeedAttack = item.SpeedAttack;

        return itemWeapon;
    }
}
