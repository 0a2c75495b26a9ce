/*
 * Shows each tutorial once and pauses the game until the player taps through its pages.
 * ShowTutorial finds the tutorial by ID, sets timeScale to 0 and shows page 0. TutorialTap fires
 * "Update" while pages remain; on the last page it restores time, fires "Hide" and saves the ID,
 * so the tutorial never shows again.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {
    public Text tutorialTextObj;
    public Tutorial[] tuts;
    public bool show;

    private int curTutIndex = 0;
    private int curStringIndex = 0;
    private Animator anim;

    void Awake () {
		anim = GetComponent<Animator>();

        // A "lang" value of 0 selects English, and any other value selects Russian.
        LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetInt("lang") == 0 ? "en-US" : "ru-RU");
	}

    public void ShowTutorial(string tutID)
    {
        if (!show)
            return;
        if (GetTutorial(tutID) && PlayerPrefs.GetInt(tutID) == 0)
        {
            Time.timeScale = 0;
            anim.SetTrigger("Show");
            curStringIndex=0;
            // English text comes from the keys "tuts_" + ID + page number, and other languages
            // read tutTexts. The length of tutTexts sets the page count in both cases.
            if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "en-US")
                tutorialTextObj.text = LanguageManager.Instance.GetTextValue("tuts_" + tuts[curTutIndex].tutID + curStringIndex);
            else
                tutorialTextObj.text = tuts[curTutIndex].tutTexts[curStringIndex];
        }
    }

    public void ChangeText()
    {
        curStringIndex++;
        if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "en-US")
            tutorialTextObj.text = LanguageManager.Instance.GetTextValue("tuts_" + tuts[curTutIndex].tutID + curStringIndex);
        else
            tutorialTextObj.text = tuts[curTutIndex].tutTexts[curStringIndex];
    }

    public void TutorialTap()
    {
        if (curStringIndex < tuts[curTutIndex].tutTexts.Length - 1)
            anim.SetTrigger("Update");
        else
        {
            Time.timeScale = 1;
            anim.SetTrigger("Hide");
            PlayerPrefs.SetInt(tuts[curTutIndex].tutID, 1);
        }
    }

    public void UpdateRaycast(int canRaycast)
    {
        tutorialTextObj.raycastTarget = canRaycast == 1 ? true : false;
    }

    /// <summary>
    /// The match is also stored in curTutIndex, which the other methods read. With duplicate IDs
    /// the first one wins.
    /// </summary>
    bool GetTutorial(string tutID)
    {
        for(int i=0;i<tuts.Length;i++)
        {
            if(tuts[i].tutID == tutID)
            {
                curTutIndex = i;
                return true;
            }
        }
        return false;
    }
}
