/*
 * Toggles a door between its open and closed child objects and tells the GameManager which door
 * the player is standing at. Trigger enter and exit set or clear GameManager.doorObj and then call
 * CheckDoors. UseDoor flips the state only for doors that need no key.
 */
using UnityEngine;

public class Door : MonoBehaviour {
    bool opened;
    public bool needKey;
    public GameObject Opened;
    public GameObject Closed;
    public AudioClip UseDoorSound;

	void Awake () {
        UpdateDoor();
	}

    public void UseDoor()
    {
        if (!needKey)
        {
            opened = !opened;
            UpdateDoor();

            if (UseDoorSound != null && FindObjectOfType<SFXController>())
                FindObjectOfType<SFXController>().PlaySFX(UseDoorSound, FindObjectOfType<SFXController>().transform.position);
        }
    }

    public void UpdateDoor()
    {
        Opened.SetActive(opened);
        Closed.SetActive(!opened);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" && !needKey)
        {
            FindObjectOfType<GameManager>().doorObj = this;
        }

        // CheckDoors runs for any collider that enters, not only the player.
        FindObjectOfType<GameManager>().CheckDoors();
    }
    void OnTriggerExit2D(Collider2D collision)
    {

        if(collision.tag=="Player")
        {
            FindObjectOfType<GameManager>().doorObj = null;
        }
        
        FindObjectOfType<GameManager>().CheckDoors();
    }
}
