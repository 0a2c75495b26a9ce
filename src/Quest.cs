/*
 * A quest definition asset whose progress lives in PlayerPrefs, so it survives across scenes and
 * sessions. PlusOne and SetValue write the progress, and IsReady compares it with conditionValue.
 * InitBaseDescr must run before DescriptionID. Without it, baseDescr is null and the text is only
 * the counter.
 */
using UnityEngine;
using SmartLocalization;

/// <summary>
/// A quest whose goal, reward and progress live in PlayerPrefs under questID, questID + "_reward"
/// and questID + "_value".
/// </summary>
public class Quest : ScriptableObject
{
    public string questID;
    public QuestTypes QType;
    public string conditionString;
    public int conditionValue;
    public string rewardStr;
    public int rewardValue;
    public bool daily;

    string baseDescr;

    public int Value
    {
        get { return PlayerPrefs.GetInt(questID + "_value"); }
    }

    public bool IsReady
    {
        get { return Value >= conditionValue; }
    }

    public void SetValue(int value)
    {
        PlayerPrefs.SetInt(questID + "_value", value);
    }

    public void PlusOne()
    {
        SetValue(Value + 1);
    }

    public void DeleteQuest()
    {
        // The goal and reward keys are only removed here; nothing in this class writes them.
        PlayerPrefs.DeleteKey(questID);
        PlayerPrefs.DeleteKey(questID + "_reward");
        PlayerPrefs.DeleteKey(questID + "_value");
    }

    /// <summary>
    /// "Type: target" in the current language, e.g. "Hunt: Skeleton".
    /// </summary>
    public void InitBaseDescr()
    {
        string prefix = "item_";
        switch (QType)
        {
            case QuestTypes.KILLING_MONSTERS: prefix = "mobName_"; break;
            case QuestTypes.KILLING_MONSTERS_CLASS: prefix = "mobClass_"; break;
            case QuestTypes.MOVE_TO_FLOOR: prefix = "locations_"; break;
        }
        // For item quests, a condition with no "item_" text falls back to the "trash_" key.
        if (prefix == "item_" && !LanguageManager.Instance.HasKey(prefix + conditionString)) prefix = "trash_";
        baseDescr = LanguageManager.Instance.GetTextValue("questType_" + QType) + ": " + LanguageManager.Instance.GetTextValue(prefix + conditionString);
    }

    public string DescriptionID()
    {
        // Progress is capped for display: value 7 with conditionValue 5 shows "(5/5)".
        return baseDescr + " (" + Mathf.Min(Value, conditionValue) + "/" + conditionValue + ")";
    }
}
