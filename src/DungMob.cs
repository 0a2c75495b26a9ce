/*
 * Serializable mob snapshot that adds a level and current health to DungObject's transform data
 * and path.
 */
using System;
using UnityEngine;

[Serializable]
public class DungMob : DungObject
{
	public int lvl;
    public float hp_cur;

    public DungMob()
    {
    }

	public DungMob(Transform t, string path, int lvl, float hp)
	{
		SetTransform(t);
		this.path = path;
		this.lvl = lvl;
        this.hp_cur = hp;
	}
}
