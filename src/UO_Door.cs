/*
 * A door that switches between its opened and closed objects when used, if no key is needed; when
 * a key is needed, staying near it passes UO to the manager's CheckIUO.
 */
using UnityEngine;


public class UO_Door : IUO 
{
	bool opened;

	public bool needKey;

	public GameObject Opened;
	public GameObject Closed;

	GameManager GM;

	public override void Initialize ()
	{
		GM = FindObjectOfType< GameManager > ();
	}

	public override bool Condition (Creature t)
	{
		return !needKey; 
	}

	public override void OnStay ()
	{
		if(!Condition(null))
		{
			GM.CheckIUO( UO );
		}
	}

	public override void OnUse()
	{
		if(!needKey)
		{
			opened = !opened;
        	UpdateDoor();
		}
	}

    public void UpdateDoor()
    {
        Opened.SetActive(opened);
        Closed.SetActive(!opened);
    }
}
