/*
 * Builds passageMap, a grid of whole-unit cells marked true where no collider on layer overlaps
 * the cell's centre. When drawGizmos is set, the grid is drawn as gizmos.
 */
using UnityEngine;

public class WorldGrid : MonoBehaviour
{
    public LayerMask layer;

    public bool[,] passageMap { get; set; }

    public bool drawGizmos;

    public void InitGrid(int sizeX, int sizeY)
    {
        passageMap = new bool[sizeX, sizeY];
    }

    public void GenerateGrid(int sizeX, int sizeY)
    {
        // An existing map is reused as is, so its size must cover sizeX by sizeY.
        if (passageMap == null)
            InitGrid(sizeX, sizeY);

        for (int x = 0; x < sizeX; ++x)
        {
            for (int y = 0; y < sizeY; ++y)
            {
                // The probe is a half-unit box centred on the integer point (x, y).
                passageMap[x, y] = !Physics2D.OverlapBox(new Vector2(x, y), Vector2.one / 2f, 0, layer);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (passageMap != null && drawGizmos)
        {
            for (int x = 0; x < passageMap.GetLength(0); ++x)
            {
                for (int y = 0; y < passageMap.GetLength(1); ++y)
                {
                    // White marks walkable cells and black marks blocked ones.
                    Gizmos.color = passageMap[x, y] ? Color.white : Color.black;
                    Gizmos.DrawCube(new Vector2(x, y), Vector2.one * 0.8f);
                }
            }
        }
    }
}
