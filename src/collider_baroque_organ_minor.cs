/*
 * Any collider entering this trigger invokes the baroque organ minor handler.
 */
using UnityEngine;

public class collider_baroque_organ_minor : MonoBehaviour {
	public church_music_master_script church_script;
	
	void OnTriggerEnter(Collider collider) {
        church_script.Baroque_Organ_Minor_OnClick();
	}
}
