/*
 * Head equipment with armor and two FOW values; a quality change first applies the base change and
 * then scales armor by a random factor chosen by the quality.
 */
using UnityEngine;

public class ItemHead : ItemEquip
{
    [SerializeField]
    int _armor;
    [SerializeField]
    float _fow_main;
    [SerializeField]
    float _fow_mod;

    public int Armor { get { return _armor; } set { _armor = value; } }
    public float FOW_main {get{return _fow_main;}set{_fow_main = value;}}
    public float FOW_mod {get{return _fow_mod;}set{_fow_mod = value;}}

    public string Stats { get{return _stats;}set{_stats = value;} }

    public override void ChangeQuality(Qualities Quality)
    {
        base.ChangeQuality( Quality );

        switch (Quality)
        {
            case Qualities.COMMON:
                break;
            case Qualities.UNCOMMON:
                // Example: armor 10 at uncommon is multiplied by 1.2 to 1.4 and truncated to 12 or
                // 13. Common leaves armor unchanged, and legendary multiplies it by 3 to 4.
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
