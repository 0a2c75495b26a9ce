/// <summary>
/// The number is part of a quest's ID and the name its localization key "questType_" + name, so
/// the order is part of the save format.
/// </summary>
public enum QuestTypes
{
    KILLING_MONSTERS,
    KILLING_MONSTERS_CLASS,
    MOVE_TO_FLOOR,
    FIND_ITEM
}
