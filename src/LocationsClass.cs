using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// One world-map entry. It is open when its unlock pref (the location's name, or name + "Endless"
/// for an Endless entry, which holds the floor record) is not 0.
/// </summary>
public class LocationsClass : MonoBehaviour
{
    public Locations location;
    public bool Endless;
    public int pricePercents;
    public Sprite icon;
    public Image iconImage;

    public string Name
    {
        get { return LanguageManager.Instance.GetTextValue("locations_" + location); }
    }

    public string Description
    {
        get { return LanguageManager.Instance.GetTextValue("locations_dsc_" + location); }
    }

    /// <summary>
    /// The entry fee in coins, as WorldManager charges it; Endless entries are free.
    /// </summary>
    public string Price
    {
        get { return Endless ? "0" : ((int)(PlayerPrefs.GetInt("money") * pricePercents / 100f)).ToString(); }
    }

    public bool Opened
    {
        get { return PlayerPrefs.GetInt(location + (Endless ? "Endless" : string.Empty)) != 0; }
    }
}
