using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the target NPC's current node in the chosen language ("lang": 0 English, else Russian)
/// with one button per answer. An answer leads to its next node when that node's condition holds,
/// otherwise the dialogue ends. Answer button i is wired to Answer(i) in the scene.
/// </summary>
public class DialogueSystem : MonoBehaviour
{
    public NPC target;
    public GameObject dialogueWindow;
    public Text dialogueText;
    public Button[] answerButtons;

    DialogueNode node;

    public void StartDialogue()
    {
        Show(target.Nodes[target.dialogueIndex]);
    }

    void Show(DialogueNode n)
    {
        node = n;
        bool en = PlayerPrefs.GetInt("lang") == 0;
        dialogueWindow.SetActive(true);
        dialogueText.text = en ? n.dialogueEN : n.dialogueRU;
        for (int i = 0; i < answerButtons.Length; i++)
        {
            answerButtons[i].gameObject.SetActive(i < n.answersList.Count);
            if (i < n.answersList.Count)
                answerButtons[i].GetComponentInChildren<Text>().text = en ? n.answersList[i].answerEN : n.answersList[i].answerRU;
        }
    }

    public void Answer(int index)
    {
        DialogueNode next = index < node.answersList.Count ? node.answersList[index].nextNode : null;
        if (next != null && (next.condition == null || next.condition.Check()))
            Show(next);
        else
            EndDialogue();
    }

    public void EndDialogue()
    {
        dialogueWindow.SetActive(false);
    }
}
