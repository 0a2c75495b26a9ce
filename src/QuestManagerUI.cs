using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the followed quests of the scene's QuestList with their progress, ready ones in green.
/// </summary>
public class QuestManagerUI : MonoBehaviour
{
    public Text questsText;

    void OnEnable()
    {
        UpdateFollowedQuests();
    }

    public void UpdateFollowedQuests()
    {
        QuestList QL = FindObjectOfType<QuestList>();
        questsText.text = string.Empty;
        if (!QL)
            return;
        foreach (Quest q in QL.questsMain)
            AddLine(q);
        foreach (Quest q in QL.questsRadiant)
            AddLine(q);
    }

    void AddLine(Quest q)
    {
        if (questsText.text != string.Empty)
            questsText.text += "\n";
        questsText.text += q.IsReady ? "<color=green>" + q.DescriptionID() + "</color>" : q.DescriptionID();
    }
}
