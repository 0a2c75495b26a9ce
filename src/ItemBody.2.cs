using UnityEngine;

[System.Serializable]
public class ItemBody : ItemEquip
{
    [SerializeField]
    int _armor;

    [SerializeField]
    float _slowDown;

    public int Armor { get { return _armor; } set { _armor = value; } }
    public float SlowDown {get{return _slowDown;}set{_slowDown = value;}}
    public string Stats { get{return _stats;}set{_stats = value;} }
    /// <summary>
    /// Same armor scaling as ItemHead. SlowDown is not changed by quality.
    /// </summary>
    public override void ChangeQuality(Qualities Quality)
    {
        base.ChangeQuality( Quality );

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
