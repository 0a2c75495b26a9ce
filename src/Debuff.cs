/*
 * A debuff asset holding its type, icon, a time value, a second time value (timeReal) and a
 * strength value. Each serialized field is exposed through a plain get/set property.
 */
using UnityEngine;


/// <summary>
/// Debuff.
/// </summary>
[CreateAssetMenu(menuName = "Effect/Debuff")]
public class Debuff : ScriptableObject, IEffect 
{
    public DebuffTypes debuffType;

    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private float _time;
    [SerializeField]
    private float _timeReal;
    [SerializeField]
    private float _value;

    // Constructors
    public Debuff()
    {
        timeReal = time;
    }

    /// <summary>
    /// Copies type, icon, time and value from another debuff but sets timeReal to time instead of
    /// copying it, so the copy's timeReal matches its time whatever the source held.
    /// </summary>
    public Debuff(Debuff debuff)
    {
        debuffType = debuff.debuffType;
        icon = debuff.icon;
        time = debuff.time;
        timeReal = time;
        value = debuff.value;
    }

    // Properties
    public Sprite icon
    {
        set
        {
            _icon = value;
        }
        get
        {
            return _icon;
        }
    }
    public float time
    {
        set
        {
            _time = value;
        }
        get
        {
            return _time;
        }
    }
    public float timeReal
    {
        set
        {
            _timeReal = value;
        }
        get
        {
            return _timeReal;
        }
    }
    public float value
    {
        set
        {
            _value = value;
        }
        get
        {
            return _value;
        }
    }
}
