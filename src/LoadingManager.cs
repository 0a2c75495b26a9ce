/*
 * Runs the loading screen. At start it sets the language from the "lang" pref, 0 for English and
 * anything else for Russian, then loads the scene named in the "sceneName" pref. A coroutine
 * advances the bar in random steps to 80%, then starts the real async load and jumps to 95–100%.
 * Meanwhile Update rotates localized tips every three seconds with a fade-in and pulses the
 * loading label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class LoadingManager : MonoBehaviour {

    public Image ProgressBar;

    public Text loadingText;
    public Text loadingTextProgress;

    public string[] TipsArrayString;
    public Text TipsArrayText;
    int tipsIndex = 0;
    List<int> oldIndexArray;
    private float timeNextTip=3f;

    float progress=0;

    public bool pause=false;

    AsyncOperation operation;

    // Use this for initialization
    void Start () {
        oldIndexArray = new List<int>();
        LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetInt("lang") == 0 ? "en-US" : "ru-RU");
        LoadLevel(PlayerPrefs.GetString("sceneName"));

        print("scene name: " + PlayerPrefs.GetString("sceneName"));
    }

    void Update(){
        if (Time.time > timeNextTip)
            NextTip();
        if (TipsArrayText.color.a < 1)
            TipsArrayText.color = Color.Lerp(TipsArrayText.color, Color.white, 0.05f);

        loadingText.text = LanguageManager.Instance.GetTextValue("ui_loading")+"...";
        loadingText.color = new Color(1, 1, 1, Mathf.PingPong(Time.time, 0.6f)+0.35f);
    }


    public void LoadLevel(string scene) {
        NextTip();
        print(scene);
        StartCoroutine(LoadAsynchronously(scene));
    }

    IEnumerator LoadAsynchronously(string sceneName) {

        progress = 0;
        // Each step adds 0.01–0.05 and waits 5 ms real time, so the bar passes 0.8 after roughly
        // 16 to 80 steps before the real load begins.
        while (progress < 0.8) {

            ProgressBar.fillAmount = progress;
            loadingTextProgress.text = ((int)(progress * 100)) + "%";
            progress += Random.Range(0.01f, 0.05f);

            yield return new WaitForSecondsRealtime(0.005f);
        }


        operation = SceneManager.LoadSceneAsync(sceneName);
        // While pause is true the loaded scene stays inactive until allowSceneActivation is
        // changed.
        operation.allowSceneActivation = !pause;

        progress = 0.95f + Random.Range(0f, 0.05f);

        ProgressBar.fillAmount = progress;
        loadingTextProgress.text = ((int)(progress * 100)) + "%";

    }

    void OnApplicationQuit() {

        // This quit counter is the maxRaids value BaseChangelog compares against 5.
        PlayerPrefs.SetInt("maxRaids", PlayerPrefs.GetInt("maxRaids")+1);

        PlayerPrefs.SetInt("NewItem", 0);
        PlayerPrefs.SetInt("clearsList", 0);

        // maxDeep keeps the best realDeep + 1. For example, realDeep 6 raises maxDeep to 7 only if
        // it was below 7.
        if (PlayerPrefs.GetInt("realDeep") + 1 > PlayerPrefs.GetInt("maxDeep"))
            PlayerPrefs.SetInt("maxDeep", PlayerPrefs.GetInt("realDeep") + 1);
    }

    /// <summary>
    /// Draws random indices until one not yet shown turns up. After 40 draws it returns without
    /// touching timeNextTip, so once every tip has been used Update calls this every frame.
    /// </summary>
    void NextTip() {

        int index = 0;
        int counter = 0;

        do
        {
            index = Random.Range(0, TipsArrayString.Length);
            counter ++;
            if (counter > 40){
                return;
            }
        }
        while (oldIndexArray.Contains(index));

        TipsArrayText.text = LanguageManager.Instance.GetTextValue(TipsArrayString[index]);
        TipsArrayText.gameObject.SetActive(true);
        // The alpha is reset to clear so Update can fade it back toward white by 5% per frame.
        TipsArrayText.color = Color.clear;
        oldIndexArray.Add(index);

        tipsIndex++;
        timeNextTip = Time.time+3.0f;
    }
}
