using System.Collections;
using UnityEngine;

/// <summary>
/// A coin or gem that flies up in real time, then pays its value into "money" or "gems" and goes.
/// </summary>
public class BaseCoinsUpper : MonoBehaviour
{
    public bool active;
    public int value = 1;
    public bool gem;
    public float speed = 300;
    public float flyTime = 0.5f;

    public void Initialize()
    {
        if (active)
            StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        for (float t = 0; t < flyTime; t += 0.02f)
        {
            transform.position += Vector3.up * speed * 0.02f;
            yield return new WaitForSecondsRealtime(0.02f);
        }
        active = false;
        string key = gem ? "gems" : "money";
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
        if (!gem)
            PlayerPrefs.SetInt("FirstMoneyTime", 1);
        if (FindObjectOfType<ShopManager>())
            FindObjectOfType<ShopManager>().UpdateMoneyText();
        Destroy(gameObject);
    }
}
