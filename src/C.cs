using System;

/// <summary>
/// Get all project's constats in one place
/// </summary>
public static class C
{
	public enum Factions{Human, Monster, Environment, Demons, HumanNoFriendly, _NoFaction}

	/// <summary>
	/// Dependows on floor theme
	/// </summary>
	public enum MapTypes { CATACOMBS, PRISON, BOSS, CRYPT, TOMB, _SHOP, _AMBUSH, WATERDUNG, TOWN, TUTORIAL, RUINs, ALTAR, _TREASURY }
	
	public enum TileTypes {empty, wall, floor}
	
	/// <summary>
	/// Enum values are the map edge length in tiles, so casting a size to int gives the grid
	/// dimension, e.g. (int)MapSizes.large is 48.
	/// </summary>
	public enum MapSizes{small = 28, middle = 36, large = 48, giant = 58}

	private static float _worldSpeed = 1f;
    public static float worldSpeed
    {
        get { return _worldSpeed; }
        // Values outside the open range 0 to 10 are ignored and the previous speed stays, so zero
        // or negative speed can never be set.
        set { if (value > 0f && value < 10f) _worldSpeed = value; }
    }
}
