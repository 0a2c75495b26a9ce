/*
 * Gives an Item a label joining localized price and coin words around Price.
 */
using UnityEngine;
using SmartLocalization;

public class ItemTrash : Item {

    public string ItemPrice { get { return (LanguageManager.Instance.GetTextValue("ui_price") + ": " + Price + " " + LanguageManager.Instance.GetTextValue("ui_coins")); } }
}
