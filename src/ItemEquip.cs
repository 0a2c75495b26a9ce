/*
 * Equipment item that adds quality, slot, a stats text, an equipped sprite and durability to Item.
 * UpChance turns a 0–100 roll into a quality tier, and ChangeQuality raises the price for that
 * tier. Subclasses such as ItemBody extend ChangeQuality with their own stats.
 */
using UnityEngine;
using SmartLocalization;

public class ItemEquip : Item
{
    [SerializeField]
    Qualities _quality;

    [SerializeField]
    EquipmentSlots _equipSlot;

    protected string _stats;

    public Sprite EquipSprite;

    [Range(1,99)]
    public int maxDurability;



    public Qualities Quality
    {
        get { return _quality; }
        set { _quality = value; }
    }

    public EquipmentSlots EquipSlot
    {
        get { return _equipSlot; }
        set { _equipSlot = value; }
    }

    public string Stats
    {
        get
        {
            return _stats;
        }

        set
        {
            _stats = value;
        }
    }

    public string ItemPrice
    {
        get
        {
            // Shows a fifth of Price using integer division, so 230 gives 46. The labels come from
            // the localisation keys ui_price and ui_coins.
            return LanguageManager.Instance.GetTextValue("ui_price") + ": "+ Price/5 +" "+ LanguageManager.Instance.GetTextValue("ui_coins");
        }
    }

    virtual public void ChangeQuality(Qualities Quality)
    {
        switch (Quality)
        {
            case Qualities.COMMON:
                break;
            case Qualities.UNCOMMON:
                // Reads Price, which already includes the shop bonus for items other than
                // ItemUsable, and stores the truncated product as the new base price. A price of
                // 100 at UNCOMMON with a roll of 0.3 becomes 130.
                Price = (int)(Price * (1 + Random.Range(0.2f, 0.4f)));
                break;
            case Qualities.RARE:
                Price = (int)(Price * (1 + Random.Range(0.6f, 0.8f)));
                break;
            case Qualities.EPIC:
                Price = (int)(Price * (1 + Random.Range(1f, 1.5f)));
                break;
            case Qualities.LEGENDARY:
                Price = (int)(Price * (1 + Random.Range(2f, 3f)));
                break;
            default:
                break;
        }
        this.Quality = Quality;
    }

    public void UpChance(float chance)
    {
        
            // Below 65 gives common, 65 up to 94 gives uncommon, 94 up to 97 gives rare, 97 up to
            // 99 gives epic, and 99 or more gives legendary. A roll of 95.5 therefore gives RARE.
            if (chance < 65)
            {
                ChangeQuality(Qualities.COMMON);
            }
            else
            if (chance < 65 + 29)
            {
                ChangeQuality(Qualities.UNCOMMON);
            }
            else
            if (chance < 65 + 32)
            {
                ChangeQuality(Qualities.RARE);
            }
            else
            if (chance < 65 + 34)
            {
                ChangeQuality(Qualities.EPIC);
            }
            else
            {
                ChangeQuality(Qualities.LEGENDARY);
            }
        
    }

}
