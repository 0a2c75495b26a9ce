/// <summary>
/// Each value is the bag's slot count, in rows of 4.
/// </summary>
public enum InventorySize
{
	small = 8,
	middle = 12,
	large = 16,
	veryLarge = 20,
	giant = 24
}
