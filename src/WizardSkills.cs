/// <summary>
/// Three wizard skill sets, strength, speed and special, each implicitly valued 0 to 2.
/// </summary>
public enum WizardSkillsStrength
{
	strengthWizMain,
	strengthWizLight,
	strengthWizPierce
}

public enum WizardSkillsSpeed
{
	speedWizMain,
	speedWizLight,
	speedWizMulti
}

public enum WizardSkillsSpecial
{
	wizShield,
	wizHeal,
	wizControl
}
