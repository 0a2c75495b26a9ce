/*
 * Serializable record of a scene object's path and transform. SetTransform copies world position,
 * rotation and local scale, and storing position and scale as Vector2 drops their z parts.
 */
using System;
using UnityEngine;

[Serializable]
public class DungObject
{
    public Vector2 position;
    public Quaternion rotation;
    public Vector2 size;
    public string path;

    public DungObject()
    {
    }

    public DungObject(Transform t, string path)
    {
        SetTransform(t);
        this.path = path;
    }

	public void SetTransform(Transform t)
	{
		position = t.position;
		rotation = t.rotation;
		size = t.localScale;
	}
}
