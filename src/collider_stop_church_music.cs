/*
 * Any collider entering this trigger invokes the church script's stop handler.
 */
using UnityEngine;

public class collider_stop_church_music : MonoBehaviour {

	public church_music_master_script church_script;
	
	void OnTriggerEnter(Collider collider) {
        church_script.Stop_OnClick();
	}
}
