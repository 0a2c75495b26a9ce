/// <summary>
/// Equipment slot names, implicitly numbered from Ring1 as 0 to Book as 9.
/// </summary>
public enum EquipmentSlots
{
	Ring1,
	Head,
	Amulet,
	Shield,
	Body,
	Weapon,
	Bow,
	Arrows,
	Staff,
	Book
}
