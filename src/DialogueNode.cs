/*
 * Holds one dialogue line in two languages, with its answer nodes and a condition, and converts it
 * to and from XML with XmlSerializer. Load reads a file under streaming assets, and Save writes
 * one under the data path.
 */
using System.IO;

using UnityEngine;

using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlRoot( "DialogueNode" )]
[XmlInclude( typeof( DialogueAnswerNode ) )]
[CreateAssetMenu( menuName = "Quests/Dialogues/DialogNode" )]
public class DialogueNode : ScriptableObject 
{
	[XmlElement("RUS")]
	[TextArea]
	public string dialogueRU;

	[XmlElement("ENG")]
	[TextArea]
	public string dialogueEN;

	[XmlArray("answersList"), XmlArrayItem(typeof(DialogueAnswerNode), ElementName="answerNode" ) ]
	public List< DialogueAnswerNode > answersList;
	public SerializedVarialbe condition;

	const string fullPath = "/DialoguesData/_testDialog2.xml";

    public static DialogueNode Load(string path)
	
	{

		var useURL = Application.streamingAssetsPath;

        string filePath = useURL + "/DialoguesData/" + path;
        WWW www = new WWW (filePath);
        // Loops until the request finishes, which blocks the calling thread so that Load can
        // return the node directly.
        while (!www.isDone){}
		
		XmlSerializer serializer = new XmlSerializer(typeof(DialogueNode) );
		MemoryStream stream = new MemoryStream (www.bytes);
		// DTD processing is prohibited and no resolver is set, so the reader does not fetch
		// external entities while deserializing.
		XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
		DialogueNode node = serializer.Deserialize(reader) as DialogueNode;
		stream.Close();

		return node;
	}

	public static void Save(DialogueNode node, string path = "/Resources/DialoguesData/" )
	{
		var serializer = new XmlSerializer (typeof(DialogueNode) );
		// The file is named after the English text, so nodes with the same English line write to
		// the same file; FileMode.Create truncates any existing file.
		var stream = new FileStream (Application.dataPath + path + node.dialogueEN + ".xml", FileMode.Create);
		serializer.Serialize(stream, node);
		stream.Close();

		Debug.LogFormat("Saved Successfully ({0})", Application.dataPath + path + node.dialogueEN + ".xml");
	}


	void OnEnable()
	{
	}
}
