/// <summary>
/// Names are localisation keys ("itemClass_" + name).
/// </summary>
public enum ItemsClasses
{
	Melee,
	Distance,
	Shield,
	Arrow,
	Book,
	Armor,
	Helmet,
	Amulet,
	Ring,
	Usable,
	Trash,
	_OBLIVION,
	_OBLIVIONGREAT,
	_ADD_XP,
	_ADD_XP_GREAT
}
