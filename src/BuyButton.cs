using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the characters shop, filled by ItemsShopManager; the Button beside it buys.
/// </summary>
public class BuyButton : MonoBehaviour
{
    public Text Title;
    public Text Description;
    public Text Price;
    public Text EquipState;
    public Image Icon;
    public Image GemsIcon;
}
