/// <summary>
/// Three enums list archer skills in strength, speed and special groups.
/// </summary>
public enum ArcherSkillsStrength
{
	strengthArchMain,
	stealthArchAttack,
	througArchAttack

}

public enum ArcherSkillsSpeed
{

	speedArchMain,
	speedArchNoStunAttack,
	MultiArchAttack
}

public enum ArcherSkillsSpecial
{
	stealth,
	roll,
	explosion

}
