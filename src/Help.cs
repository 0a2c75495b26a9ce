/*
 * Shows a localized help text box and pauses game time until it is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Help : MonoBehaviour
{
    public GameObject TextBox;
    public AudioClip ClickSound;
    private SFXController SFX;

    private void Start()
    {
        TextBox.SetActive(false);
        SFX = FindObjectOfType<SFXController>();
    }

    private void Update()
    {
    }

    public void HelpShow(string s)
    {
        if (SFX)
            SFX.PlaySFX(ClickSound, SFX.transform.position);

        TextBox.SetActive(true);

        // An empty key falls back to the Character's helpID, but only when a Character exists in
        // the scene.
        if(s == string.Empty && FindObjectOfType<Character>())
            s = FindObjectOfType<Character>().helpID;

        TextBox.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue(s);
        // A timeScale of 0 freezes time-scaled updates until HelpClose sets it back to 1.
        Time.timeScale = 0;
    }

    public void HelpClose()
    {
        if (SFX)
            SFX.PlaySFX(ClickSound, SFX.transform.position);

        TextBox.SetActive(false);
        Time.timeScale = 1;
    }
}
