/*
 * Weapon equipment with damage, critical chance and attack speed, tied to a character class and a
 * weapon type; a quality change scales damage and raises critical chance.
 */
using UnityEngine;

public class ItemWeapon : ItemEquip 
{
    [SerializeField]
    int _damage;
    /// <summary>
    /// The inspector limits this value to 0 to 20, but ChangeQuality can raise it above 20 from
    /// code.
    /// </summary>
    [Range(0f, 20f)]
    [SerializeField]
    int _criticalChance;
    [Range(-5f, 5)]
    [SerializeField]
    float _speedAttack;

    public CharacterClasses characterClass;
    public WeaponTypes weaponType;

    public int Damage { get { return _damage; } set { _damage = value; } }
    public int CriticalChance { get { return _criticalChance; } set { _criticalChance = value; } }
    /// <summary>
    /// The stored value is five times the exposed one: the inspector range of −5 to 5 reads back as
    /// −1 to 1, and setting 0.4 stores 2.
    /// </summary>
    public float SpeedAttack {get{return _speedAttack / 5f;}set{_speedAttack = value * 5;}}
    
    public override void ChangeQuality(Qualities Quality)
    {
        base.ChangeQuality( Quality );

        switch (Quality)
        {
            case Qualities.COMMON:
                break;
            case Qualities.UNCOMMON:
                Damage = (int)(Damage * (1 + Random.Range(0.2f, 0.4f)));
                break;
            case Qualities.RARE:
                Damage = (int)(Damage * (1 + Random.Range(0.6f, 0.8f)));
                // Rare adds 1, epic adds 2 and legendary adds 3 to critical chance, on top of the
                // damage multiplier.
                CriticalChance ++;
                break;
            case Qualities.EPIC:
                Damage = (int)(Damage * (1 + Random.Range(1f, 1.5f)));
                CriticalChance += 2;
                break;

            case Qualities.LEGENDARY:
                Damage = (int)(Damage * (1 + Random.Range(2f, 3f)));
                CriticalChance += 3;
                break;

            default:
                break;
        }
    }
}
