/// <summary>
/// Implicit numbering: inserting a member shifts every later value, e.g. HealMe.
/// </summary>
public enum BuffTypes
{
	HP_reg,
	ST_reg,
	HP_mod,
	ST_mod,
	damageMod,
	HP_add,
	MP_add,
	XP_mod,						// увел опыта
	Ressurection,				// воскрешение перс
	FullDefence,
	Rage,
	BattleMad,
	RaptureOfBattle,
	HealMe
}
