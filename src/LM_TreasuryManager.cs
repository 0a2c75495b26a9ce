/*
 * Shows a localized treasury title one second after the scene starts. The title is built from the
 * saved previous location, and the public methods unlock either door.
 */
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LM_TreasuryManager : MonoBehaviour {

    public UO_Door doorLeft;
    public UO_Door doorRight;

    IEnumerator Start()
    {
        // Drops the first six characters of the saved location, so "floor_crypt" would become
        // "crypt" and look up "locations_crypt". A stored value shorter than six characters makes
        // RemoveAt throw.
        List<char> loc = new List<char>(PlayerPrefs.GetString("loc"));
        for (int i = 0; i < 6; i++)
        {
            loc.RemoveAt(0);
        }
        string str = new string(loc.ToArray());
        str = LanguageManager.Instance.GetTextValue("locations_" + str);
        // The separator is added only when a location name was found.
        if (!string.IsNullOrEmpty(str)) str = str + ": \n";
        str = (str + LanguageManager.Instance.GetTextValue("locations__treasury"));
        yield return new WaitForSeconds(1f);
        print(str);
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().ShowMessage(str, null);
    }

    public void OpenDoorLeft() {
        doorLeft.needKey = false;
    }

    public void OpenDoorRight() {
        doorRight.needKey = false;
    }


}
