/// <summary>
/// Character classes, implicitly numbered from WARRIOR as 0 to BERSERKER as 4.
/// </summary>
public enum CharacterClasses
{
  WARRIOR,
  ARCHER,
  WIZARD,
  HUNTER,
  BERSERKER
}
