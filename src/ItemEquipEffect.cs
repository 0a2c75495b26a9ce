/*
 * Equipment effect holding only a serialized integer value, with a UseEffect that does nothing.
 */
using UnityEngine;

public class ItemEquipEffect : IItemEffect
{
    [SerializeField]
    private int _value;

    public ItemEquipEffect()
    {
    }

    public int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public void UseEffect()
    {
    }
}
