/*
 * Item subtype holding a buff, passive flag, count and use sound.
 */
using UnityEngine;

public class ItemUsable : Item
{
	[SerializeField] 
	public Buff effect;
	public bool passive = false;
	public int count = 1;
	public AudioClip useSound;
}
