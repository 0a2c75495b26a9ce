/*
 * Sets visible while any camera renders this object's renderer.
 */
using UnityEngine;

public class Stairs : MonoBehaviour
{
    public bool visible;

    private void OnBecameVisible()
    {
        visible = true;
    }
    private void OnBecameInvisible()
    {
        visible = false;
    }
}
