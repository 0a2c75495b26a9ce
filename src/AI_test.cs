/*
 * Recomputes a path from this object to the target over the game manager's passage map whenever
 * the target has moved, and draws that path as red cubes in the scene view.
 */
using UnityEngine;

using System.Collections.Generic;

public class AI_test : MonoBehaviour 
{
	public Transform target;
	GameManager GM;
	
	List< Vector2 > Path;
	Vector3 oldPos;

	void Start () 
	{
		GM = FindObjectOfType< GameManager > ();
		oldPos = target.position;
	}

	void FixedUpdate () 
	{
		if(target.position != oldPos)
		{
			Path = PathFinding.FindPath(GM.WG.passageMap, transform.position, target.position, true );
			oldPos = target.position;
		}
	}

	void OnDrawGizmos()
	{
		if(Path != null)
		{
			Gizmos.color = Color.red;

			foreach (var p in Path) 
			{
				Gizmos.DrawCube(p, Vector2.one / 2f);
			}
		}
	}
}
