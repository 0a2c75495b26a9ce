using System;
using UnityEngine;

/// <summary>
/// The player's record of a saved floor (_data0). Empty equipment slots are saved as null.
/// </summary>
[Serializable]
public class Dung
{
    public int location;
    public int locationGen;
    public int hp_cur, mp_cur, xp_cur;
    public Vector2 position;
    public Quaternion rotation;
    public DungItem head, body, weapon, shieldWeapon, shield;
}
