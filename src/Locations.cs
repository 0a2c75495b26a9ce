/// <summary>
/// Ordered by progression (QuestManager grades by index) and saved as int, so only append.
/// </summary>
public enum Locations
{
	catacombs,
	crypt,
	prison,
	catacombsBoss,
	prisonBoss,
	tomb,
	waterDung,
	waterDungBoss,
	ruins,
	altarBoss,
	town,
	tutorial,
	_shop,
	_ambush,
	_treasury
}
