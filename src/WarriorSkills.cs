/// <summary>
/// Values are implicit, 0 to 2; WarriorSkillsSpecial is read in this order by Creature.SetDamage.
/// </summary>
public enum WarriorSkillsStrength
{
	strengthWarMain,
	strengthWarWide,
	strengthWarStun
}

public enum WarriorSkillsSpeed
{
	speedWarMain,
	speedWarStun,
	speedWarVampire
}

public enum WarriorSkillsSpecial
{
	normal,
	fullBlock,
	moveBlock
}
