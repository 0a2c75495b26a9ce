/*
 * Shows this object's Image only when the stored input preference equals the gamepad type; the
 * preference is read on enable and the state is reapplied each physics step.
 */
using UnityEngine;
using UnityEngine.UI;


public class ActiveIfGamepad : MonoBehaviour 
{
	public bool show;
	Image image;

	void OnEnable () 
	{
		show = PlayerPrefs.GetInt ("input") == (int)GameManager.InputTypes.GAMEPAD;
		image = GetComponent<Image> ();
		if (show && !image.enabled)image.enabled = true;
		else if (!show && image.enabled)image.enabled = false;
	}

	void FixedUpdate () 
	{
		if(show && !image.enabled)image.enabled = true;
		else if(!show && image.enabled)image.enabled = false;
	}
}
