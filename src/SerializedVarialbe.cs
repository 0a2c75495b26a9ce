using UnityEngine;

/// <summary>
/// A condition on an int PlayerPrefs value: key, value and comparison. An empty key always holds.
/// </summary>
[System.Serializable]
public class SerializedVarialbe
{
    public enum Comparison { equal, notEqual, greater, less }

    public string key = string.Empty;
    public int value;
    public Comparison comparison;

    public bool Check()
    {
        if (string.IsNullOrEmpty(key))
            return true;
        int v = PlayerPrefs.GetInt(key);
        switch (comparison)
        {
            case Comparison.notEqual: return v != value;
            case Comparison.greater: return v > value;
            case Comparison.less: return v < value;
            default: return v == value;
        }
    }
}
