/*
 * Holds one effect asset's serialized settings: its type, an icon, a duration stored in both time
 * and timeReal, and a value. Read-write properties expose each setting.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Effect/Buff")]
public class Buff : ScriptableObject, IEffect
{
    public BuffTypes buffType;

    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private float _time;
    [SerializeField]
    private float _timeReal;
    [SerializeField]
    private float _value;

    public Sprite icon { set => _icon = value; get => _icon; }
    public float time { set => _time = value; get => _time; }
    public float timeReal { set => _timeReal = value; get => _timeReal; }
    public float value { set => _value = value; get => _value; }

    public Buff()
    {
        timeReal = time;
    }

    public Buff(Buff buff)
    {
        buffType = buff.buffType;
        icon = buff.icon;
        time = buff.time;
        // timeReal is reset to the copied time, not taken from the source's timeReal.
        timeReal = time;
        value = buff.value;
    }

}
