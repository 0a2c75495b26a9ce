/*
 * Turns four arrow presses, indexed up, right, down, left, into a unit direction. Right wins over
 * left and up over down, and up plus right gives about (0.71, 0.71).
 */
using UnityEngine;

public class MovementArrows : MonoBehaviour
{
    bool[] enters = new bool[4];
    Vector2 direction = Vector2.zero;
    
    public Vector2 Direction()
    {
        direction.x = enters[1] ? 1 : enters[3] ? -1 : 0;
        direction.y = enters[0] ? 1 : enters[2] ? -1 : 0;

        return direction.normalized;
    }

    public void Enter(int index)
    {
        enters[index] = true;
    }

    public void Exit(int index)
    {
        enters[index] = false;
    }
}
