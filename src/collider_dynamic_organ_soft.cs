/*
 * Trigger entry runs the dynamic organ handler, then sets Intensity to 1.
 */
using UnityEngine;

public class collider_dynamic_organ_soft : MonoBehaviour {
	public church_music_master_script church_script;
	
	void OnTriggerEnter(Collider collider) {
        church_script.Baroque_Organ_Dynamic_OnClick();
        church_script.Intensity = 1f;
	}
}
