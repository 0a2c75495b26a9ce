/*
 * Raises ST_cur of any Creature inside this trigger at a steady rate.
 */
using UnityEngine;

public class ManaRegen : MonoBehaviour {
    public float speed;

	void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.GetComponent<Creature>())
        {
            // This runs in a physics callback, so speed is an amount per second. Speed 2 adds 2
            // per second inside.
            coll.GetComponent<Creature>().ST_cur += Time.deltaTime * speed;
        }
    }
}
