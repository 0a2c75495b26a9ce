/*
 * Shield-slot item carrying armor and a block defence value. It can also be built from a weapon as
 * an arrow-class item, and its armor grows with quality.
 */
using UnityEngine;

public class ItemShield : ItemEquip {

	[SerializeField]
	private int 	_armor;
	public int Armor {
		get {
			return _armor;
		}

		set {
			_armor = value;
		}
	}

	[SerializeField]
	private float 	_damageDefence;
	public float DamageDefence 	{
		get {
			return _damageDefence;
		}

		set {
			_damageDefence = value;
		}
	}

	public CharacterClasses characterClass;

	public void Init(ItemWeapon item){
		Name = item.Name;
		Price = item.PriceNormal;
		Icon = item.Icon;
		Quality = item.Quality;
		characterClass = item.characterClass;
		// Integer halving, then clamping: damage 7 gives 3, and damage 1 gives 0, raised to 1.
		Armor = Mathf.Clamp (item.Damage / 2, 1, 100);
		dropObj = item.dropObj;
		EquipSprite = item.EquipSprite;
		itemClass = ItemsClasses.Arrow;
	}

	public override void ChangeQuality(Qualities Quality){
		
		// The base quality change runs first. Armor then rises by a random share and is truncated,
		// e.g. RARE on 10 gives 16 to 18.
		base.ChangeQuality (Quality);
		switch (Quality) {
		case Qualities.COMMON:
			break;
		case Qualities.UNCOMMON:
			Armor = (int)(Armor * (1f + Random.Range (0.2f, 0.4f)));
			break;
		case Qualities.RARE:
			Armor = (int)(Armor * (1f + Random.Range (0.6f, 0.8f)));
			break;
		case Qualities.EPIC:
			Armor = (int)(Armor * (1f + Random.Range (1f, 1.5f)));
			break;
		case Qualities.LEGENDARY:
			Armor = (int)(Armor * (1f + Random.Range (2f, 3f)));
			break;
		default:
			break;
		}
	}

}
