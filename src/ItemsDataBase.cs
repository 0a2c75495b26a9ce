/*
 * Holds inspector-assigned arrays of usable, passive and default items, plus head, body, weapon
 * and second-weapon equipment for each character class. Each array has a matching list that starts
 * empty. The class has no methods, so other code fills and reads these collections.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ItemsDataBase : MonoBehaviour
{
	public ItemUsable[] usableItems;
	public ItemUsable[] passiveItems;
	
	public ItemHead[] equipmentHead; 
	public ItemBody[] equipmentBody;
	public ItemWeapon[] equipmentWeapon_WARRIOR;
	public ItemShield[] equipmentSecondWeapon_WARRIOR;
	public ItemWeapon[] equipmentWeapon_ARCHER;
	public ItemShield[] equipmentSecondWeapon_ARCHER;
	public ItemWeapon[] equipmentWeapon_WIZARD;
	public ItemShield[] equipmentSecondWeapon_WIZARD;
	public ItemWeapon[] equipmentWeapon_HUNTER;
	public ItemShield[] equipmentSecondWeapon_HUNTER;
	public ItemWeapon[] equipmentWeapon_BERSERKER;
	
	public Item[] defaultItems;

	/// <summary>
	/// The lists are separate from the arrays above and start empty on every instance. The
	/// berserker has weapon sets but no second-weapon set.
	/// </summary>
	public List<Item> items = new List<Item>();

	public List<ItemHead> itemsHead = new List<ItemHead>();
	public List<ItemBody> itemsBody = new List<ItemBody>();

	public List<ItemWeapon> itemsWeapon_WARRIOR = new List<ItemWeapon>();
	public List<ItemShield> itemsSecondWeapon_WARRIOR = new List<ItemShield>();
	
	public List<ItemWeapon> itemsWeapon_ARCHER = new List<ItemWeapon>();
	public List<ItemShield> itemsSecondWeapon_ARCHER = new List<ItemShield>();

	public List<ItemWeapon> itemsWeapon_WIZARD = new List<ItemWeapon>();
	public List<ItemShield> itemsSecondWeapon_WIZARD = new List<ItemShield>();

	public List<ItemWeapon> itemsWeapon_HUNTER = new List<ItemWeapon>();
	public List<ItemShield> itemsSecondWeapon_HUNTER = new List<ItemShield>();


	public List<ItemWeapon> itemsWeapon_BERSERKER = new List<ItemWeapon>();
}
