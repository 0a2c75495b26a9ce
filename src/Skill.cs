using UnityEngine;
using SmartLocalization;

/// <summary>
/// A skill button of the characters screen. Its level is saved as "skill_" + id; in memory -1 means
/// locked by the class building, which is never saved.
/// </summary>
public class Skill : MonoBehaviour
{
    public string id;
    public int lvl;
    public bool _default;
    public Sprite icon;
    public UpgradeClass[] upgrades;

    const int maxLvl = 25;

    public string Name
    {
        get { return LanguageManager.Instance.GetTextValue("skill_" + id); }
    }

    public string Description
    {
        get { return LanguageManager.Instance.GetTextValue("skill_dsc_" + id); }
    }

    /// <summary>
    /// One line per stat: the value at the current level and, below the cap, at the next one.
    /// </summary>
    public string Upgrage
    {
        get
        {
            string text = string.Empty;
            int l = Mathf.Max(lvl, 0);
            foreach (UpgradeClass u in upgrades)
            {
                text += (text != string.Empty ? "\n" : string.Empty) + LanguageManager.Instance.GetTextValue(u.id) + ": ";
                if (l > 0)
                    text += Value(u, l) + (l < maxLvl ? " > " : string.Empty);
                if (l < maxLvl)
                    text += Value(u, l + 1);
            }
            return text;
        }
    }

    /// <summary>
    /// valueDefault + valuePerLvl per level; onlyOdd counts only the odd levels.
    /// </summary>
    string Value(UpgradeClass u, int l)
    {
        float v = u.valueDefault + u.valuePerLvl * (u.onlyOdd ? (l + 1) / 2 : l);
        return (u.notInt ? v.ToString("0.##") : Mathf.RoundToInt(v).ToString()) + (u.percents ? "%" : string.Empty);
    }

    public void SaveSkill()
    {
        if (lvl >= 0)
            PlayerPrefs.SetInt("skill_" + id, lvl);
    }

    public void ReloadSkill()
    {
        lvl = Mathf.Clamp(PlayerPrefs.GetInt("skill_" + id), _default ? 1 : 0, maxLvl);
    }
}
