/*
 * Amulet item type that adds nothing to ItemEquip beyond an empty constructor.
 */
using UnityEngine;

public class ItemAmulet : ItemEquip
{
    public ItemAmulet()
    {
    }
}
