/*
 * Base component for equipment and other items. It holds the item's name, icon, base price, class,
 * drop object, unique flag and two descriptions, and it works out a sale price from the stored
 * base price. CanGenerateItem checks the scene's Character to decide whether this item may be
 * generated for it.
 */
using System;
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class Item : MonoBehaviour
{
    public int id;

    [SerializeField]
    string _name;

    [SerializeField]
    Sprite _icon;

    [SerializeField]
    int _price;

    public ItemsClasses itemClass;

    public GameObject dropObj;

    [Header("Other (version 1.13+)")]
    [Tooltip("ОЗНАЧАЕТ, ЧТО ПРЕДМЕТ УНИКАЛЬНЫЙ И ЕГО НЕЛЬЗЯ РАЗОБРАТЬ")]
    public bool unique = false;

    [TextArea()]
    public string DescriptionRU;

    [TextArea()]
    public string DescriptionEN;
	

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int Price
    {
        get {
            if (this is ItemUsable)
            {
                return _price;
            }
            else
            {
                // Items other than ItemUsable add 5% for each level saved under "bld_shop",
                // rounded down. A base price of 200 at level 3 gives floor(200 × 1.15) = 230. When
                // no level is saved it reads as 0, so the base price comes back unchanged.
                return Mathf.FloorToInt(_price * (1 + 0.05f * PlayerPrefs.GetInt("bld_shop")));
            }
        }
        set { _price = value; }
    }

    public int PriceNormal
    {
        get
        {
            return _price;
        }
    }

    public Sprite Icon
    {
        get { return _icon; }
        set { _icon = value; }
    }

    /// <summary>
    /// Unity does not support creating a MonoBehaviour with new, so the copy (name, stored price
    /// and icon) is added to an object of its own.
    /// </summary>
    public Item Copy(Item item)
    {
        Item copy = new GameObject(item.Name).AddComponent<Item>();
        (copy.Name, copy.Price, copy.Icon) = (item.Name, item.PriceNormal, item.Icon);
        return copy;
    }

    public bool CanGenerateItem()
    {
        Character chr = FindObjectOfType<Character>();
        // A weapon must match the character's weapon type and a shield must match its class; any
        // other kind of item passes this test. A Character must exist in the scene.
        if ((this is ItemWeapon && (this as ItemWeapon).weaponType != chr.weaponType) || (this is ItemShield && (this as ItemShield).characterClass != chr.charClass))
        {
            return false;
        }
        else
        {                      
            // Items are compared only by Name, so any held item with the same name blocks
            // generation, whatever its quality.
            foreach (Item item in chr.inventory)
            {
                if (Name == item.Name)
                {
                    return false; 
                }
            }
        }

        return true;
    }
}
