/*
 * Ring equipment that adds nothing to the behavior of ItemEquip.
 */
using UnityEngine;

public class ItemRing : ItemEquip 
{
}
