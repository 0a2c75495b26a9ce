/*
 * A pathfinding node that holds its cost so far G, its estimate H and their sum F, and links to
 * its parent so the path to it can be rebuilt.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

class Node 
{
    public Node parent;
    public Vector2 position;

    public float G;
    public float H;

    public Node(Vector2 position, float G, float H, Node parent = null)
    {
        this.position = position;

        this.G = G;
        this.H = H;

        this.parent = parent;
    }
    public float F
    {
        get
        {
            return this.G + this.H;
        }
    }

    /// <summary>
    /// Follows parent links back to the start and then reverses the list, so it runs from the start
    /// to this node inclusive; for A←B←C the result is [A, B, C].
    /// </summary>
    public List<Vector2> GetPathForNode()
    {
        var result = new List<Vector2>();

        var currentNode = this;

        while (currentNode != null)
        {
            result.Add(currentNode.position);
            currentNode = currentNode.parent;
        }

        result.Reverse();

        return result;
    }
}
