/*
 * Any collider entering this trigger invokes the medieval organ major handler.
 */
using UnityEngine;

public class collider_medieval_organ_major : MonoBehaviour {
	public church_music_master_script church_script;

	void OnTriggerEnter(Collider collider) {
        church_script.Medieval_Organ_Major_OnClick();
	}
}
