/// <summary>
/// Five daily XP bonus values, rising from 100 on DAY1 to 200 on DAY5.
/// </summary>
public enum DAILY_XP_BONUSES
{
	DAY1 = 100,
	DAY2 = 120,
	DAY3 = 150,
	DAY4 = 170,
	DAY5 = 200
}
