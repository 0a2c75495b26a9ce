/// <summary>
/// Values 0 to 4 index InventoryManager.QualitiesColors, so keep this order.
/// </summary>
public enum Qualities
{
	COMMON,
	UNCOMMON,
	RARE,
	EPIC,
	LEGENDARY
}
