/*
 * Finds a route on a grid of walkable cells with A* search, using four-way steps of cost 1 and a
 * Manhattan-distance estimate to the goal. Both endpoints are rounded to whole cells first. The
 * open set is a plain list sorted on each step to pick the lowest F. A null result means either
 * that no route exists or, when limited, that more than 60 cells were expanded.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class PathFinding
{
    public static List<Vector2> FindPath(bool[,] field, Vector2 startPoint, Vector2 targetPoint, bool limited = true)
    {
        List<Node> closedSet = new List<Node>();
        List<Node> openSet = new List<Node>();

        startPoint = new Vector2(
            Mathf.RoundToInt(startPoint.x),
            Mathf.RoundToInt(startPoint.y)
            );

        targetPoint = new Vector2(
            Mathf.RoundToInt(targetPoint.x),
            Mathf.RoundToInt(targetPoint.y)
            );

        // The start cell is never checked against field; only neighbours must be in bounds and
        // true.
        Node start = new Node(startPoint, 0, GetDistance(startPoint, targetPoint));

        openSet.Add(start);

        while (openSet.Count > 0)
        {
            // The whole list is sorted on each iteration; among ties, OrderBy keeps list order, so
            // the earliest added wins.
            Node currentNode = openSet.OrderBy(node => node.F).First();

            if (currentNode.position == targetPoint)
            {
                return currentNode.GetPathForNode();
            }

            openSet.Remove(currentNode);
            closedSet.Add(currentNode);

            // With limited on, the search gives up once the 61st cell is closed.
            if (limited && closedSet.Count > 60)
            {
                return null;
            }

            foreach (Node neighbour in GetNeighbours(currentNode, targetPoint, field))
            {
                // A cell that has already been closed is never reopened.
                if (closedSet.Count(node => node.position == neighbour.position) > 0)
                    continue;

                Node openNode = openSet.FirstOrDefault(node => node.position == neighbour.position);

                // An already open cell adopts currentNode as its parent when the new route reaches
                // it with a lower G.
                if (openNode == null)
                    openSet.Add(neighbour);
                else if (openNode.G > neighbour.G)
                {
                    openNode.parent = currentNode;
                    openNode.G = neighbour.G;
                }

            }

        }
        return null;
    }

    static int GetDistance(Vector2 from, Vector2 to)
    {
        // Manhattan distance truncated to int; (1,2) to (4,0) gives 3 + 2 = 5.
        return (int)(Mathf.Abs(from.x - to.x) + Mathf.Abs(from.y - to.y));
    }

    static List<Node> GetNeighbours(Node node, Vector2 target, bool[,] field)
    {
        List<Node> neighbours = new List<Node>();

        Vector2[] positions = new Vector2[]
        {
            new Vector2(node.position.x + 1, node.position.y),
            new Vector2(node.position.x - 1, node.position.y),
            new Vector2(node.position.x, node.position.y + 1),
            new Vector2(node.position.x, node.position.y - 1)
        };

        foreach (Vector2 position in positions)
        {
            // Bounds are tested before indexing, and false cells count as walls.
            if (
                position.x < 0 || position.x >= field.GetLength(0)
                || position.y < 0 || position.y >= field.GetLength(1)
                || !field[(int)position.x, (int)position.y]) continue;

            Node newNeighbour = new Node(position, node.G + 1, GetDistance(position, target), node);
            neighbours.Add(newNeighbour);
        }

        return neighbours;
    }
}
