using System.Xml.Serialization;

/// <summary>
/// One answer of a dialogue node in Russian and English; nextNode is what it leads to, none ends the
/// dialogue.
/// </summary>
[System.Serializable]
public class DialogueAnswerNode
{
    [XmlElement("RUS")]
    public string answerRU;

    [XmlElement("ENG")]
    public string answerEN;

    public DialogueNode nextNode;
}
