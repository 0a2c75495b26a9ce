/*
 * Body armour that adds armour, speed and slow-down values, and scales armour on top of
 * ItemEquip's price change whenever its quality is set.
 */
using UnityEngine;

[System.Serializable]
public class ItemBody : ItemEquip
{
    [SerializeField]
    int _armor;

    [SerializeField]
    float _speed;

    [SerializeField]
    float _slowDown;

    
    public int Armor
    {
        get { return _armor; }
        set { _armor = value; }
    }

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public float SlowDown {get{return _slowDown;}set{_slowDown = value;}}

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


    override public void ChangeQuality(Qualities Quality)
    {
        // The base call runs first, so the price is raised and Quality is stored before armour is
        // scaled; Speed and SlowDown are not changed. Each tier draws a fresh multiplier and
        // truncates toward zero: Armor 10 at RARE with a roll of 0.7 becomes (int)(10 × 1.7) = 17.
        base.ChangeQuality(Quality);
        switch (Quality)
        {
            case Qualities.COMMON:
                break;
            case Qualities.UNCOMMON:
                Armor = (int)(Armor * (1 + Random.Range(0.2f, 0.4f)));
                break;
            case Qualities.RARE:
                Armor = (int)(Armor * (1 + Random.Range(0.6f, 0.8f)));
                break;
            case Qualities.EPIC:
                Armor = (int)(Armor * (1 + Random.Range(1f, 1.5f)));
                break;
            case Qualities.LEGENDARY:
                Armor = (int)(Armor * (1 + Random.Range(2f, 3f)));
                break;
            default:
                break;
        }
    }
}
