/*
 * Its trigger handler has no body, so contacts change nothing.
 */
using UnityEngine;

public class DamageToGhost : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D coll) {
	}
}
