/*
 * Any collider entering this trigger invokes the Gregorian music handler.
 */
using UnityEngine;

public class collider_gregorian_ensemble : MonoBehaviour {
	public church_music_master_script church_script;

	void OnTriggerEnter(Collider collider) {
        church_script.Gregorian_music_OnClick();
	}
}
