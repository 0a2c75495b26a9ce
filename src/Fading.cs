/*
 * Fades a full-screen image from black to clear when a scene starts, and from clear to black
 * before another scene loads, all through one static instance. LoadScene may send the player to a
 * trader, ambush or treasury scene instead of the one requested. It then either loads the target
 * directly or stores its name in PlayerPrefs and opens the loading-screen scene.
 */
using System.Collections; 

using UnityEngine; 
using UnityEngine.UI; 
using UnityEngine.SceneManagement;

public class Fading : MonoBehaviour
{ 
    public static Fading Instance { get; set; } 
    public Image fadeImage;
    public float duration;

    void Awake()
    {
        // Each scene's Fading replaces the static instance. Time scale is set back to 1 because
        // FadeToBlack sets it to 0.
        Instance = this;
        Time.timeScale = 1;
        StartCoroutine(FadeToClear());
    }
    
    private const string loadingScreenScene = "_loadingScreen";

    public static void LoadScene(string sceneName, bool destroyCamera = false, bool useLoadingScreen = true)
    {
        Instance.StopAllCoroutines();
        PlayerPrefs.SetString("loc", sceneName);
        // Detours happen only outside the main menu, when a GameManager exists and the scene is
        // not a boss arena. Each check draws a new random value: first the trader chance, then
        // 0.06 for an ambush, then 0.03 for the treasury, so each later check applies only after
        // the earlier ones missed.
        if(sceneName != "mainMenu" && FindObjectOfType<GameManager>() && !FindObjectOfType<GameManager> ().BossArena && Random.value < TraderChance(PlayerPrefs.GetInt("bld_trader"))) Instance.StartCoroutine(Instance.FadeToBlack("_shop", destroyCamera, useLoadingScreen));
        else if(sceneName != "mainMenu" && FindObjectOfType<GameManager>() && !FindObjectOfType<GameManager> ().BossArena && Random.value < 0.06f) Instance.StartCoroutine(Instance.FadeToBlack("_ambush", destroyCamera, useLoadingScreen));
        else if(sceneName != "mainMenu" && FindObjectOfType<GameManager>() && !FindObjectOfType<GameManager> ().BossArena && Random.value < 0.03f) Instance.StartCoroutine(Instance.FadeToBlack("_treasury1", destroyCamera, useLoadingScreen));
        else Instance.StartCoroutine(Instance.FadeToBlack(sceneName, destroyCamera, useLoadingScreen));
    }

    /// <summary>
    /// Returns a base of 0.05 plus a bonus for trader levels 1 to 5; level 3 gives 0.05 + 0.08 =
    /// 0.13, and any other level, including 0, gives 0.05.
    /// </summary>
    private static float TraderChance(int lvl)
    {
        var ch = 0.05f;
        if(lvl == 1) ch += 0.03f;
        else if(lvl == 2) ch += 0.05f;
        else if(lvl == 3) ch += 0.08f;
        else if(lvl == 4) ch += 0.12f;
        else if(lvl == 5) ch += 0.15f;
        return ch;
    }
 
	IEnumerator FadeToClear()
	{
        fadeImage.gameObject.SetActive(true);
        fadeImage.color = Color.black;
    
		while (fadeImage.color != Color.clear)
		{
			// Each frame moves 0.05 × duration of the remaining distance toward clear, so with a
			// duration of 1 the image covers about 5% of the gap per frame.
			fadeImage.color = Color.Lerp(fadeImage.color, Color.clear, 0.05f * duration);
			yield return new WaitForEndOfFrame();
		}

        fadeImage.gameObject.SetActive(false);
	}
 
    IEnumerator FadeToBlack(string sceneName, bool destroyCamera = false, bool useLoadingScreen = true)
    {
        fadeImage.gameObject.SetActive(true);
        fadeImage.color = Color.clear;
        // Time scale is zeroed during the fade, but yielding null still resumes the coroutine
        // every frame, so the fade keeps running.
        Time.timeScale = 0;

        while (fadeImage.color != Color.black)
        {
            fadeImage.color = Color.Lerp(fadeImage.color, Color.black, 0.1f * duration);
            yield return null;
        }

        if (useLoadingScreen)
        {
            PlayerPrefs.SetString("sceneName", sceneName);
            SceneManager.LoadScene(loadingScreenScene);
        }
        else SceneManager.LoadScene(sceneName);
    }
}
