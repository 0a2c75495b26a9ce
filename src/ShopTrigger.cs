using UnityEngine;


public class ShopTrigger : MonoBehaviour {

	public GameObject ShopButton;
	bool playerInside;
	
	void FixedUpdate () {
	}

	// The gamepad's shop key is read once a frame, as keys are, while the player is inside.
	void Update () {
		if(playerInside && Input.GetKeyDown(KeyCode.JoystickButton3))
			FindObjectOfType<GameManager>().DisplaySell();
	}
	
	/// <summary>
	/// While the player stays inside, the button is shown and the parent controller turns toward
	/// the player every physics step.
	/// </summary>
	public void OnTriggerStay2D (Collider2D coll) {
		if (coll.tag == "Player") {
			ShopButton.SetActive(true);
            GetComponentInParent<Controller>().Rotate(coll.transform.position - transform.parent.position, false);
			playerInside = true;
		}
	}

	/// <summary>
	/// Hides the shop button only when the Player-tagged collider leaves.
	/// </summary>
	public void OnTriggerExit2D (Collider2D coll) {
		if (coll.tag == "Player") {
			ShopButton.SetActive(false);
			playerInside = false;
		}
	}

}
