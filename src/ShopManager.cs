using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Money and gems counters of the base screen.
/// </summary>
public class ShopManager : MonoBehaviour
{
    public Text moneyText;
    public Text gemsText;

    public void UpdateMoneyText()
    {
        moneyText.text = PlayerPrefs.GetInt("money").ToString();
        gemsText.text = PlayerPrefs.GetInt("gems").ToString();
    }
}
