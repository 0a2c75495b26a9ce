/*
 * Enables the trader only when the saved bld_trader flag is non-zero.
 */
using UnityEngine;

public class LocationManager_Camp : MonoBehaviour {

	public GameObject TraderObj;

	public void Start()
    {
        TraderObj.SetActive(PlayerPrefs.GetInt("bld_trader") != 0);
    }
        
}
