/// <summary>
/// One weapon family per class, in CharacterClasses order; a weapon fits a character of the same
/// type.
/// </summary>
public enum WeaponTypes
{
	Sword,
	Bow,
	Staff,
	Crossbow,
	Axe
}
