using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quests that count in this scene: the main chain taken so far and today's daily quests.
/// </summary>
public class QuestList : MonoBehaviour
{
    public List<Quest> questsMainList = new List<Quest>();
    public List<Quest> questsMain = new List<Quest>();
    public List<Quest> questsRadiant = new List<Quest>();

    void Start()
    {
        questsRadiant = FindObjectOfType<QuestManager>().GetRadiantQuestsList();
    }

    /// <summary>
    /// Follows a main quest and stores its index in questsMainList as "questMainIndex".
    /// </summary>
    public void AddQuest(Quest quest)
    {
        questsMain.Add(quest);
        if (questsMainList.IndexOf(quest) > PlayerPrefs.GetInt("questMainIndex"))
            PlayerPrefs.SetInt("questMainIndex", questsMainList.IndexOf(quest));
    }
}
