/// <summary>
/// Three enums group berserker skills as strength, speed and special, each numbered 0 to 2.
/// </summary>
public enum BerserkerSkillsStrength
{
	bersStrRotate,
	bersStrRandom,
	bersStrRangeOnce
}


public enum BerserkerSkillsSpeed
{
	bersAtckStun,
	bersAtckDefence,
	bersAtckBloodMP,
}


public enum BerserkerSkillsSpecial
{
	bersSpecAngry,
	bersSpecMad,
	bersSpecBloodHP,
}
