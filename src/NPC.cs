/*
 * Non-player creature that runs the shared Creature setup in Awake and holds dialogue and fight
 * data.
 */
using UnityEngine;

public class NPC : Creature {

	[Header("NPC")]
	public bool atFight;
	public int dialogueIndex = 0;
	public string Dialogue;
	public DialogueNode[] Nodes;
	public GameObject RangeObj;
	public GameObject WeaponRightHandSprite;

	PlayerController PC;

	void Awake ()
    {
		Init ();
	}

	public void Staing () {
		
	}
}
