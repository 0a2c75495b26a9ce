/*
 * Stores an amount and an effect type in serialized private fields. UseEffect applies the amount
 * by finding the GameManager or Character in the scene.
 */
using UnityEngine;

// Эффекты для расходников
public class ItemEffect : IItemEffect
{
    public enum EffectTypes
    {
        ADD_GOLD,
        ADD_HP,
        ADD_ST
    }

    [SerializeField]
    private int _value;

    [SerializeField]
    private EffectTypes _type;

    /// <summary>
    /// The defaults are zero and ADD_GOLD, so a default instance adds zero gold.
    /// </summary>
    public ItemEffect()
    {
        Value = 0;
        Type = EffectTypes.ADD_GOLD;
    }

    public ItemEffect(int value, EffectTypes type)
    {
        Value = value;
        Type = type;
    }

    public int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public EffectTypes Type
    {
        get { return _type; }
        set { _type = value; }
    }

    /// <summary>
    /// Each call searches the scene anew. If no GameManager or Character exists, FindObjectOfType
    /// returns null and the member access throws.
    /// </summary>
    public void UseEffect()
    {
        switch (Type)
        {
            case EffectTypes.ADD_GOLD:
                Object.FindObjectOfType<GameManager>().AddMoney(Value);
                break;
            case EffectTypes.ADD_HP:
                // Health and stamina change through += with no bounds checked here, so a negative
                // Value subtracts.
                Object.FindObjectOfType<Character>().HP_cur += Value;
                break;
            case EffectTypes.ADD_ST:
                Object.FindObjectOfType<Character>().ST_cur += Value;
                break;
            default:
                break;
        }
    }
}
