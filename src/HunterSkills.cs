/// <summary>
/// Three hunter skill sets, strength, speed and special, each implicitly valued 0 to 2.
/// </summary>
public enum HunterSkillsStrength
{
	strengthHuntPike,
	strengthHuntSniper,
	strengthHuntMulti
}

public enum HunterSkillsSpeed
{
	speedHuntPike,
	speedHuntPikeStun,
	speedHuntBolt
}

public enum HunterSkillsSpecial
{
	hunterSign,
	hunterNet,
	hunterPoison
}
