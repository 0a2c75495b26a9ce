using System.Collections.Generic;

/// <summary>
/// One save: when it was made, the guild (base building) level, and the saved PlayerPrefs as
/// key/value lists per type.
/// </summary>
[System.Serializable]
public class SavingDataClass
{
    public int date_day;
    public int date_month;
    public int date_year;
    public int date_hour;
    public int date_minute;
    public int guildLvl;

    public List<string> intKeys = new List<string>();
    public List<int> intValues = new List<int>();
    public List<string> floatKeys = new List<string>();
    public List<float> floatValues = new List<float>();
    public List<string> stringKeys = new List<string>();
    public List<string> stringValues = new List<string>();
}
